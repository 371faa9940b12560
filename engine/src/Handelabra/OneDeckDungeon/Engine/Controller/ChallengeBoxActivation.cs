/*
 * Lets the heroes put a pool die in one challenge box, or send back a die, as a persistent choice
 * that can be answered many times. PlaceDie and RemoveDie only record a request. Complete carries
 * out both requests, placement first, and then clears them. Only dice this activation placed can
 * be taken back, and only while the box still holds them.
 */
using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Place a die from a pool in the box, or take back out one that was placed through this
    /// activation, so in this encounter or boss round.
    /// </summary>
    public class ChallengeBoxActivation : Activation
    {
        /// <summary>
        /// Each request waits for the next Complete and is null when none was made.
        /// </summary>
        private Die? _dieToPlace;
        private Die? _dieToRemove;
        /// <summary>
        /// Records the dice this activation put in the box, so a die placed any other way can't be
        /// removed through it.
        /// </summary>
        private List<Die> _placedDice = new List<Die>();

        public ChallengeBoxActivation(GameController gameController, BaseController source, ChallengeBoxController box) : base(gameController, source, gameController.HeroCardControllers, null)
        {
            this.ChallengeBoxController = box;
        }

        public ChallengeBoxController ChallengeBoxController { get; private set; }
        public override bool IsPersistent => true;

        public bool CanDieBeRemoved(Die die) => this._placedDice.Contains(die) && this.ChallengeBoxController.HasDie(die);

        public void PlaceDie(Die die)
        {
            this._dieToPlace = die;
        }

        public void RemoveDie(Die die)
        {
            this._dieToRemove = die;
        }

        public override void Complete()
        {
            // If the game refuses the placement, the request is dropped and the die is not
            // recorded.
            if (this._dieToPlace != null && this.GameController.CanDieBePlacedInChallengeBox(this._dieToPlace, this.ChallengeBoxController))
            {
                this.GameController.PlaceDie(this._dieToPlace, this.ChallengeBoxController);
                this._placedDice.Add(this._dieToPlace);
            }
            if (this._dieToRemove != null && CanDieBeRemoved(this._dieToRemove))
            {
                this._placedDice.Remove(this._dieToRemove);
                // The die returns to the pool of whichever hero the game finds owns it.
                this.GameController.MoveDie(this._dieToRemove, this.GameController.FindDieOwner(this._dieToRemove).DicePool, MoveDieReason.ReturnDieToHero);
            }
            // Clearing both requests keeps a later Complete from repeating them.
            this._dieToPlace = this._dieToRemove = null;
        }
    }
}
