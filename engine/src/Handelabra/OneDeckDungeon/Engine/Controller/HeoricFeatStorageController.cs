using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A feat that stores heroic dice on the hero's card after the actions it watches; using
    /// the feat rolls the stored dice into the hero's pool.
    /// </summary>
    public abstract class HeoricFeatStorageController : HeroicFeatController
    {
        public HeoricFeatStorageController(GameController gameController, HeroicFeat heroicFeat) : base(gameController, heroicFeat)
        {
            StartWatchingActions();
        }

        /// <summary>
        /// Heroic dice to store once the general supply has one.
        /// </summary>
        public int WaitingForHeroicDice { get; set; }

        public LocationController Storage => this.OwnerHeroCardController.HeroicFeatStorage;

        public void StoreHeroicDie()
        {
            Die die = this.GeneralSupply.FindHeroicDice().FirstOrDefault();
            if (die == null)
            {
                this.WaitingForHeroicDice++;
            }
            else
            {
                MoveDie(die, this.Storage, MoveDieReason.HeroicFeatStorage);
            }
        }

        public override void AfterAction(GameAction action)
        {
            while (this.WaitingForHeroicDice > 0 && this.GeneralSupply.FindHeroicDice().Any())
            {
                this.WaitingForHeroicDice--;
                StoreHeroicDie();
            }
        }

        public override bool CanBeActivatedNow() => this.Storage.NumberOfDice > 0;

        public override void DoEffect()
        {
            MoveAndRollDice(this.Storage.Dice.ToList(), RollDiceReason.Effect, this.OwnerHeroCardController.DicePool, this.OwnerHeroCardController);
        }
    }
}
