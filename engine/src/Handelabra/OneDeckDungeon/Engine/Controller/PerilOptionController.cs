/*
 * Wraps one PerilOption belonging to a peril, exposing its title, time cost and loot type. At
 * construction it builds a controller for the option's single challenge box.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class PerilOptionController : BaseController
    {
        PerilOption PerilOption { get; set; }
        public override BaseModel BaseModel { get { return PerilOption; } }


        public PerilController OwnerPerilController { get; private set; }

        public string Title { get { return PerilOption.Title; } }

        public int? CostTime { get { return PerilOption.CostTime; } }
        public ChallengeBoxController? ChallengeBoxController { get; private set; }

        public LootType? LootType { get { return PerilOption.LootType; } }

        public PerilOptionController(GameController gameController, PerilOption perilOption, PerilController ownerPerilController) : base(gameController)
        {
            PerilOption = perilOption;
            OwnerPerilController = ownerPerilController;
            // The one challenge box is wrapped in an array for CreateChallengeBoxControllers;
            // FirstOrDefault leaves the property null if nothing is created.
            ChallengeBoxController = CreateChallengeBoxControllers(new[] { perilOption.ChallengeBox }).FirstOrDefault();
        }

        public override string ToString()
        {
            return $"[PerilOptionController: OwnerPerilController={OwnerPerilController.Identifier}, Title={Title}, CostTime={CostTime}, ChallengeBoxController={ChallengeBoxController}]";
        }

        public string ToFriendlyString()
        {
            // Requires a challenge box. With CostTime 2 this reads like "Flee (2 Time) [Agility
            // 5]"; a null CostTime leaves "( Time)".
            return $"{Title} ({CostTime} Time) [{ChallengeBoxController!.DieType} {ChallengeBoxController.BoxValue}]";
        }
    }
}
