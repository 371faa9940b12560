/*
 * A game action that moves one die to a location controller and sets the die's owner hero and
 * value to match. The source location is fixed when the action is built, and the derived
 * properties are read off the die and the source whenever they are asked for.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class MoveDieAction : GameAction
    {
        public MoveDieAction(
            GameController gameController,
            Game game,
            BaseController source,
            Die die,
            LocationController toLocationController,
            MoveDieReason reason)
            : base(gameController, game, source)
        {
            this.DieBeingMoved = die;
            // Stored when the action is built, from where the die lies at that moment, so it keeps
            // naming the source even after the die has moved.
            this.FromLocationController = FindLocationController(die.OwnerLocation);
            this.ToLocationController = toLocationController;
            this.MoveDieReason = reason;
        }

        public Die DieBeingMoved { get; private set; }
        public LocationController FromLocationController { get; private set; }
        public LocationController ToLocationController { get; private set; }
        public MoveDieReason MoveDieReason { get; private set; }
        /// <summary>
        /// Looked up on each read, so before and after DoAction it may name different heroes.
        /// </summary>
        public HeroCardController DieOwnerHeroCardController => this.GameController.FindDieOwner(this.DieBeingMoved);
        public bool IsRemovingDieFromChallengeBox => this.FromLocationController is ChallengeBoxController;
        /// <summary>
        /// Null unless the action's source is an effect controller whose owner is a dungeon floor.
        /// </summary>
        public DungeonFloorController? SourceDungeonFloorController => (this.Source as EffectController)?.OwnerController as DungeonFloorController;

        /// <summary>
        /// A die in a hero's pool or stored on the hero's heroic feat belongs to that hero. A die that
        /// comes back from out of the game comes without its old value, to be rolled afresh.
        /// </summary>
        public override void DoAction()
        {
            ((Location)this.ToLocationController.BaseModel).AddDie(this.DieBeingMoved);
            if (this.ToLocationController.IsDicePool || this.ToLocationController.IsHeroicFeatStorage)
            {
                this.DieBeingMoved.OwnerHeroCard = ((Location)this.ToLocationController.BaseModel).OwnerHeroCard;
            }
            // When no source controller was found, the comparison is false and the die keeps its
            // value.
            if (this.FromLocationController?.IsOutOfGame == true)
            {
                this.DieBeingMoved.CurrentValue = null;
            }
        }
    }
}
