using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Achievements, stats and leaderboards, handed on to the platform's service. Progress toward
    /// an achievement that collects items is kept in the settings.
    /// </summary>
    public class SocialHelper
    {
        protected static bool _initialized;
        protected static IDictionary<string, ulong> _steamLeaderboardMap = new Dictionary<string, ulong>();

        public void Initialize()
        {
            AddGooglePlayAchievementMappings();
            AddGooglePlayLeaderboardMappings();
            AddSteamLeaderboardMappings();
            _initialized = true;
        }

        public virtual void AddGooglePlayAchievementMappings()
        {
        }

        public virtual void AddGooglePlayLeaderboardMappings()
        {
        }

        public virtual void AddSteamLeaderboardMappings()
        {
        }

        /// <summary>
        /// The platform's service here knows the achievements by their keys, so no mapping is kept.
        /// </summary>
        public static void AddGooglePlayMapping(string googlePlayId, string key)
        {
        }

        public static bool IsAuthenticated() => Platform.Achievements.IsAuthenticated;
        public static void AwardAchievement(string id) => Platform.Achievements.Award(id);

        /// <summary>
        /// Raises the achievement's progress to count, reported in steps; reaching the target
        /// awards it.
        /// </summary>
        public static void IncrementAchievement(string id, int count, int target, int step)
        {
            if (count / step > Platform.Achievements.GetProgress(id) / step)
            {
                Platform.Achievements.SetProgress(id, count);
            }
            if (count >= target)
            {
                AwardAchievement(id);
            }
        }

        public static HashSet<string> GetProgressHashset(string id) => PlayerPrefs.GetString("Progress_" + id, "").Split(',').Where(s => s != "").ToHashSet();

        /// <summary>
        /// Adds the item to the achievement's collection; collecting the total awards it.
        /// </summary>
        public static void ReportHashsetProgress(string id, string item, int total, int step)
        {
            HashSet<string> items = GetProgressHashset(id);
            if (items.Add(item))
            {
                PlayerPrefs.SetString("Progress_" + id, string.Join(",", items));
                IncrementAchievement(id, items.Count, total, step);
            }
        }

        public static void IncrementLeaderboard(string id, int amount) => Platform.Achievements.IncrementScore(id, amount);
        public static void RecordLeaderboardScore(string id, int score) => Platform.Achievements.ReportScore(id, score);
        public static void IncrementStat(string id, int amount) => Platform.Achievements.IncrementStat(id, amount);
        public static void SaveStats() => Platform.Achievements.Save();
    }
}
