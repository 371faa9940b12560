using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Choose one of an effect's options; the chosen option's action is carried out.
    /// </summary>
    public class SelectEffectActivation : Activation
    {
        public SelectEffectActivation(GameController gameController, EffectController source, IEnumerable<EffectChoice> choices, IEnumerable<HeroCardController> decisionMakers) : base(gameController, source, decisionMakers, null)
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
            this.SelectedChoice?.Action();
        }
    }
}
