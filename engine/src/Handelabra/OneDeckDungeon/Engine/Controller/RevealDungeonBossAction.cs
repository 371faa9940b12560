/*
 * Makes the dungeon boss the current challenge by finding the challenge that belongs to the
 * dungeon card's boss controller and setting it on the game; the descend action runs this only
 * once the floor number passes 3.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class RevealDungeonBossAction : GameAction
    {
        /// <summary>
        /// Nothing is cached here: each read goes through the game controller to the dungeon card
        /// controller's boss.
        /// </summary>
        public BossController DungeonBossController
        {
            get
            {
                return GameController.DungeonCardController.BossController;
            }
        }

        public RevealDungeonBossAction(GameController gameController, Model.Game game, BaseController source)
            : base(gameController, game, source)
        {
        }

        public override void DoAction()
        {
            Challenge challenge = FindChallenge(this.DungeonBossController);

            Game.SetCurrentChallenge(challenge);
        }

        public override string ToFriendlyString()
        {
            return "The party encounters a " + this.DungeonBossController.Title + ", the boss of the dungeon!";
        }
    }
}
