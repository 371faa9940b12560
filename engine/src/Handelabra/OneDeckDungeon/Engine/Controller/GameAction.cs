using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Something that happens in the game, performed through GameController.DoAction.
    /// </summary>
    public abstract class GameAction : BaseController
    {
        private List<Action<GameAction>>? _responses;

        public GameAction(GameController gameController, Game game, BaseController source) : base(gameController)
        {
            this.Game = game;
            this.Source = source;
        }

        public Game Game { get; private set; }

        /// <summary>
        /// Who caused the action.
        /// </summary>
        public BaseController Source { get; private set; }

        /// <summary>
        /// Set by an effect before the action is performed to stop it happening.
        /// </summary>
        public bool IsCancelled { get; set; }

        public abstract void DoAction();

        protected virtual void AfterAction()
        {
        }

        public virtual string ToFriendlyString() => ToString();

        public void Perform()
        {
            DoAction();
            AfterAction();
        }

        public void AddResponse(Action<GameAction> response)
        {
            (this._responses ??= new List<Action<GameAction>>()).Add(response);
        }

        public IEnumerable<Action<GameAction>>? RemoveAllResponses()
        {
            var responses = this._responses;
            this._responses = null;
            return responses;
        }

        public void RunResponses()
        {
            RemoveAllResponses()?.ToList().ForEach(r => r(this));
        }

        public IEnumerable<BaseController> GetSourcesRecursive() => GetSourcesRecursive(this.Source);

        /// <summary>
        /// The source, then what caused it: the source of an action; for an effect, the potion use
        /// that ran it and the skill, potion or card that carries it.
        /// </summary>
        public static IEnumerable<BaseController> GetSourcesRecursive(BaseController source)
        {
            if (source == null)
            {
                yield break;
            }
            yield return source;
            var causes = source is GameAction action ? new[] { action.Source }
                : source is EffectController effect ? new BaseController[] { effect.SourceUsePotionAction, effect.OwnerController }
                : new BaseController[0];
            foreach (BaseController cause in causes.SelectMany(GetSourcesRecursive))
            {
                yield return cause;
            }
        }
    }
}
