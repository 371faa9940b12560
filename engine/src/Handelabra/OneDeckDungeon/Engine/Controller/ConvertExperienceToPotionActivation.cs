/*
 * A choice offered to the heroes that runs the given response when answered; it adds no data or
 * rules of its own.
 */
using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class ConvertExperienceToPotionActivation : Activation
    {
        public ConvertExperienceToPotionActivation(GameController gameController, BaseController source, Action<Activation> response)
            : base(gameController, source, gameController.HeroCardControllers, response)
        {
        }
    }
}
