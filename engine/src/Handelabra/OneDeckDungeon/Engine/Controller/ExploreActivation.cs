/*
 * An activation offered to all heroes for exploring, with a plain response and no extra data.
 */
using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class ExploreActivation : Activation
    {
        public ExploreActivation(GameController gameController, BaseController source, Action<Activation> response) : base(gameController, source, gameController.HeroCardControllers, response)
        {
        }
    }
}
