/*
 * Lets the given heroes confirm a dice roll. On completion it bundles the source's model and the
 * dice into a FlowInfo. An effect source runs its own DoEffect with that info, any other source
 * goes to GameController.RollDice, and the base completion runs last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class RollDiceActivation : Activation
    {
        public RollDiceActivation(
            GameController gameController,
            BaseController source,
            IEnumerable<Die> dice,
            RollDiceReason reason,
            IEnumerable<HeroCardController> decisionMakers,
            Action<Activation>? response)
            : base(gameController, source, decisionMakers, response)
        {
            // The dice are copied into a list, so later changes to the sequence passed in do not
            // change what is rolled.
            this.DiceToRoll = dice.ToList();
            this.RollDiceReason = reason;
        }

        public IEnumerable<Die> DiceToRoll { get; private set; }
        public RollDiceReason RollDiceReason { get; private set; }

        public override void Complete()
        {
            var flowInfo = new FlowInfo(this.Source.BaseModel, this.DiceToRoll);
            if (this.Source is EffectController effect)
            {
                effect.DoEffect(flowInfo);
            }
            else
            {
                this.GameController.RollDice(flowInfo);
            }
            base.Complete();
        }
    }
}
