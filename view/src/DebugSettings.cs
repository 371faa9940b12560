/*
 * Editor-created asset that groups debug options for starting a game. These cover the user name,
 * whether to continue and from which file, hint switches, the random seed, dungeon, heroes,
 * starting encounters, items, skills and potions, difficulty, starting damage and poison,
 * discards, progression level, floor, checklist entries and talents, and per-kind fixed dice
 * results.
 */
using Handelabra.OneDeckDungeon.Engine;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    [CreateAssetMenu]
    public class DebugSettings : ScriptableObject
    {
        public string UserName;
        public bool ContinueGame;
        public string ContinueFile;
        public bool EnableHints;
        public bool ResetHints;
        public int RandomSeed;
        public string Dungeon;
        public string[] Heroes;
        public string[] InitialEncounters;
        public string[] InitialItems;
        public string[] InitialSkills;
        public string[] InitialPotions;
        public Difficulty Difficulty;
        public int[] InitialDamage;
        public int[] InitialPoison;
        public int DiscardExtraCards;

        public bool EnableProgression;
        /// <summary>
        /// New assets start level and floor at 1, while every other number defaults to 0.
        /// </summary>
        public int InitialLevel = 1;
        public int InitialFloor = 1;
        public string[] ChecklistIdentifiers;
        public string[] EarnedTalents;
        public string FocusIdentifier;

        public string BasicSkill;

        public bool FixDice;
        public int[] FixedStrengthDice;
        public int[] FixedAgilityDice;
        public int[] FixedMagicDice;
        public int[] FixedHeroicDice;
        public int[] FixedPoisonDice;
    }
}
