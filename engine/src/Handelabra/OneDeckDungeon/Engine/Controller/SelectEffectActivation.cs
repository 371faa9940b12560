/*
 * Holds a list of effect choices for the deciding heroes; GiveInfo records the pick and Complete
 * runs it. Unlike the other selections, the response is passed on untyped and may be null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Choose one of an effect's options; the chosen option's action is carried out, then the
    /// response.
    /// </summary>
    public class SelectEffectActivation : Activation
    {
        public SelectEffectActivation(
            GameController gameController,
            BaseController source,
            IEnumerable<EffectChoice> choices,
            IEnumerable<HeroCardController> decisionMakers,
            Action<Activation>? response = null)
            : base(gameController, source, decisionMakers, response)
        {
            this.EffectChoices = choices.ToList();
        }

        public IEnumerable<EffectChoice> EffectChoices { get; private set; }
        public EffectChoice? SelectedChoice { get; private set; }

        public void GiveInfo(EffectChoice choice)
        {
            this.SelectedChoice = choice;
        }

        public override void Complete()
        {
            // With no choice given, nothing runs here but the base completion still follows; the
            // chosen action runs first, so its results are in place before completion.
            this.SelectedChoice?.Action();
            base.Complete();
        }
    }
}
