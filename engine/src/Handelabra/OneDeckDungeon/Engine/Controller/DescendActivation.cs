/*
 * A choice offered to the heroes to descend; answering it runs the given response.
 */
using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class DescendActivation : Activation
    {
        public DescendActivation(GameController gameController, BaseController source, Action<Activation> response) : base(gameController, source, gameController.HeroCardControllers, response)
        {
        }
    }
}
