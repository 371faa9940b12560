/*
 * Holds animation timings in seconds as changeable statics, hero and dungeon identifier lists read
 * from the content data, names for difficulties, and the storage keys for a hero's campaign
 * checklist choices. The dungeon and core-game lists call Content.Load() again on each read, so
 * they always reflect the loaded content.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Durations of the screens' animations, the heroes and dungeons the content data holds, and
    /// the names the screens show.
    /// </summary>
    public static class GameConstants
    {
        public static float AnimationSpeedFactor = 1f;
        public static float FadeDuration = 0.3f;
        public static float PanelSizeChangeDuration = 0.3f;
        public static float DoorIconMoveDuration = 0.5f;
        public static float DoorIconMoveInterval = 0.15f;
        public static float OpenDoorHoldImageDuration = 0.5f;
        public static float OpenDoorImageMoveDuration = 0.4f;
        public static float AddDieDuration = 0.25f;
        public static float AddDieDelay = 0.05f;
        public static float DamageIconMoveDuration = 0.4f;
        public static float DamageIconMoveInterval = 0.1f;
        public static float ControlBounceDuration = 0.15f;

        /// <summary>
        /// Dividing by the speed factor scales every duration alike: with a factor of 2,
        /// GetAnimationDuration(0.4f) gives 0.2 seconds, and the default factor of 1 leaves
        /// durations as they are.
        /// </summary>
        public static float GetAnimationDuration(float baseSeconds) => baseSeconds / AnimationSpeedFactor;

        public static string[] AvailableHeroes => Constants.CanonicalHeroIdentifiers.ToArray();
        public static string[] AvailableDungeons => Content.Load().Dungeons.Select(d => d.Identifier).ToArray();
        /// <summary>
        /// The core-game lists keep only entries whose expansion identifier is "BaseGame";
        /// RecordCampaignGame uses this dungeon list to decide when a campaign is over.
        /// </summary>
        public static string[] CoreGameDungeons => Content.Load().Dungeons.Where(d => d.ExpansionIdentifier == "BaseGame").Select(d => d.Identifier).ToArray();
        public static IEnumerable<string> CoreGameHeroes => Content.Load().Heroes.Where(h => h.ExpansionIdentifier == "BaseGame").Select(h => h.Identifier).ToArray();

        public static IDictionary<Difficulty, string> DifficultyNames = new Dictionary<Difficulty, string>
        {
            { Difficulty.Easy, "Easy" }, { Difficulty.Normal, "Normal" }, { Difficulty.PointZero, "Level 0" },
            { Difficulty.PointOne, "Level 1" }, { Difficulty.PointTwo, "Level 2" }, { Difficulty.PointFearless, "Fearless" }
        };

        /// <summary>
        /// Each key ends with the hero identifier, so every hero keeps separate choices: "Warrior"
        /// gives "CampaignChecklistFocus_Warrior".
        /// </summary>
        public static string GetCampaignChecklistFocusKey(string hero) => "CampaignChecklistFocus_" + hero;
        public static string GetCampaignChecklistBasicSkillKey(string hero) => "CampaignChecklistBasicSkill_" + hero;
    }
}
