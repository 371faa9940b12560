/*
 * Wraps a Level model and exposes its item and skill limits, rewards and experience thresholds,
 * picking the one-player or two-player limits by the current NumberOfHeroes. The constructor calls
 * CreateControllers, which builds a LocationController for the level's experience location.
 * Current experience is summed from the encounter cards held at that location.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class LevelController : CardController
    {
        Level Level { get; set; }
        public override BaseModel BaseModel { get { return Level; } }

        public int LevelNumber { get { return Level.LevelNumber; } }

        /// <summary>
        /// Any hero count other than 1, including 0, uses the two-player limit.
        /// </summary>
        public int MaximumNumberOfItems => NumberOfHeroes == 1 
            ? MaximumNumberOfItemsOnePlayer 
            : MaximumNumberOfItemsTwoPlayers;
        public int MaximumNumberOfItemsOnePlayer { get { return Level.MaximumNumberOfItemsOnePlayer; } }
        public int MaximumNumberOfSkillsOnePlayer { get { return Level.MaximumNumberOfSkillsOnePlayer; } }

        public int MaximumNumberOfSkills => NumberOfHeroes == 1 
            ? MaximumNumberOfSkillsOnePlayer 
            : MaximumNumberOfSkillsTwoPlayers;
        public int MaximumNumberOfItemsTwoPlayers { get { return Level.MaximumNumberOfItemsTwoPlayers; } }
        public int MaximumNumberOfSkillsTwoPlayers { get { return Level.MaximumNumberOfSkillsTwoPlayers; } }

        public int NumberOfPotionTokensGained { get { return Level.NumberOfPotionsGained; } }
        public int NumberOfBonusHeroicDice { get { return Level.NumberOfBonusHeroicDice; } }

        public int? ExperienceToLevelUp { get { return Level.ExperienceToLevelUp; } }
        public int? ExperienceToGainPotionToken { get { return Level.ExperienceToGainPotionToken; } }

        public LocationController ExperienceLocation { get; private set; }
        /// <summary>
        /// Recomputed on every read: encounters worth 2 and 3 experience at the location give 5. It
        /// relies on CreateControllers having set ExperienceLocation.
        /// </summary>
        public int CurrentLevelExperiencePoints { get { return ExperienceLocation.EncounterCardControllers.Sum(ecc => ecc.ExperiencePoints); } }

        public LevelController(GameController gameController, Level level) : base(gameController, level)
        {
            Level = level;
            CreateControllers();
        }

        /// <summary>
        /// Calling this again replaces ExperienceLocation with a new controller for the same model
        /// location.
        /// </summary>
        public void CreateControllers()
        {
            ExperienceLocation = new LocationController(GameController, Level.ExperienceLocation);
        }

        /// <summary>
        /// Lets callers match this controller to a given Level model.
        /// </summary>
        public bool IsLevel(Level level)
        {
            return Level == level;
        }
    }
}
