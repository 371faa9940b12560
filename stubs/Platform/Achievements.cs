// Stand-in for the platform's achievements, stats and leaderboards service: keeps what it is told in memory and prints it.
using System;
using System.Collections.Generic;

namespace Platform
{
    public static class Achievements
    {
        static readonly Dictionary<string, int> progress = new(), stats = new();
        static readonly Dictionary<string, long> scores = new();

        public static bool IsAuthenticated => true;
        public static int GetProgress(string id) => progress.GetValueOrDefault(id);
        public static int GetStat(string id) => stats.GetValueOrDefault(id);

        public static void Award(string id)
        {
            Console.WriteLine($"[achievements] awarded {id}");
        }

        public static void SetProgress(string id, int value)
        {
            progress[id] = value;
            Console.WriteLine($"[achievements] progress {id} = {value}");
        }

        public static void IncrementStat(string id, int amount)
        {
            stats[id] = GetStat(id) + amount;
            Console.WriteLine($"[achievements] stat {id} += {amount} = {stats[id]}");
        }

        public static void ReportScore(string leaderboard, long score)
        {
            scores[leaderboard] = score;
            Console.WriteLine($"[achievements] score {leaderboard} = {score}");
        }

        public static void IncrementScore(string leaderboard, int amount)
        {
            scores[leaderboard] = scores.GetValueOrDefault(leaderboard) + amount;
            Console.WriteLine($"[achievements] score {leaderboard} += {amount} = {scores[leaderboard]}");
        }

        public static void Save() => Console.WriteLine("[achievements] saved");
    }
}
