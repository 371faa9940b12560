/*
 * Wraps a peril challenge and builds and registers one option controller for each peril option at
 * construction. CurrentPerilOptionController holds the option being tried and is null when none is
 * chosen.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A peril: the heroes take on one of its options.
    /// </summary>
    public class PerilController : ChallengeController
    {
        public PerilController(GameController gameController, Challenge challenge) : base(gameController, challenge)
        {
            this.PerilOptionControllers = challenge.PerilOptions.Select(o => this.GameController.Add(new PerilOptionController(gameController, o, this))).ToList();
        }

        public IEnumerable<PerilOptionController> PerilOptionControllers { get; private set; }
        public PerilOptionController? CurrentPerilOptionController { get; set; }
    }
}
