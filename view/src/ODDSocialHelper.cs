/*
 * Turns game events into platform achievements, leaderboard entries and stats. The Check methods
 * run as single engine actions occur and either update a stat or award an achievement right away.
 * RecordEndGame and RecordAbandonedGame run once per game to award end-of-game achievements and
 * win or loss counters. Nearly every entry point first ignores games whose
 * SavedAchievementSupportVersion is below InitialAchievementSupportVersion. One static flag
 * carries the Super Swarm condition from CheckSufferConsequencesAction to CheckChangeStateAction,
 * and ending or abandoning the game clears it. The override methods map the internal string keys
 * to Google Play and Steam identifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
	/// <summary>
	/// Adds the game's own keys and rules to SocialHelper; apart from the mapping overrides, all
	/// members are static and read the engine's controllers and journal.
	/// </summary>
	public class ODDSocialHelper : SocialHelper
	{
		#region Achievements

		/// <summary>
		/// Prefixes joined to a hero, dungeon, difficulty or item identifier to form an achievement
		/// key, so a winning hero identified as Mage gives Win_Mage.
		/// </summary>
		public const string Achievement_Win_Prefix = "Win_";
		public const string Achievement_Defeat_Prefix = "Defeat_";
		public const string Achievement_Difficulty_Prefix = "Difficulty_";
		public const string Achievement_Specialist_Prefix = "Specialist_";

		/// <summary>
		/// Fixed achievement keys, each awarded by exactly the rule that names it below.
		/// </summary>
		public const string Achievement_ThreeDotFearless = "ThreeDotFearless";
		public const string Achievement_NoPotion = "NoPotion";
		public const string Achievement_NoItemClaimed = "NoItemClaimed";
		public const string Achievement_NoSkillClaimed = "NoSkillClaimed";
		public const string Achievement_LevelTwo = "LevelTwo";
		public const string Achievement_Specialist_Free = "Specialist_Free";
		public const string Achievement_MaxLevel = "MaxLevel";
		public const string Achievement_SuperSwarm = "SuperSwarm";
		public const string Achievement_MaximumFlee = "MaximumFlee";
		public const string Achievement_LoseToFlames = "LoseToFlames";
		public const string Achievement_LoseToDrain = "LoseToDrain";

		public const string Achievement_CompleteChecklist = "CompleteChecklist";
		public const string Achievement_CompleteCoreChecklists = "CompleteCoreChecklists";
		public const string Achievement_DefeatEveryCoreEncounter = "DefeatEveryCoreEncounter";
		public const string Achievement_LearnEveryCoreSkill = "LearnEveryCoreSkill";
		public const string Achievement_NoDamageBoss = "NoDamageBoss";
		public const string Achievement_NoTwoXP = "NoTwoXP";
		public const string Achievement_CoverEveryBox = "CoverEveryBox";
		public const string Achievement_CoverBadRoll = "CoverBadRoll";

		public const string Achievement_CoreCampaignWin = "CoreCampaignWin";
		public const string Achievement_CampaignWinMinimum = "CampaignWinMinimum";
		public const string Achievement_CampaignWinFearless = "CampaignWinFearless";

		#endregion

		#region Stats

		/// <summary>
		/// Display titles keyed by stat identifier; the Roll_ keys are the strings RecordDieRoll
		/// builds from Stat_Roll_Prefix, so a 4 is shown under "4s Rolled".
		/// </summary>
		public static Dictionary<string, string> StatTitles = new Dictionary<string, string>()
		{
			{ Stat_GainXP, "XP Gained" },
			{ Stat_EncountersSurvived, "Encounters Survived" },
			{ Stat_DamageTaken, "Damage Taken" },
			{ Stat_TimeSpent, "Time Spent" },
			{ "Roll_1", "1s Rolled" },
			{ "Roll_2", "2s Rolled" },
			{ "Roll_3", "3s Rolled" },
			{ "Roll_4", "4s Rolled" },
			{ "Roll_5", "5s Rolled" },
			{ "Roll_6", "6s Rolled" },
		};

		/// <summary>
		/// Prefixes joined to a die value or to a hero or dungeon identifier to form stat keys.
		/// </summary>
		public const string Stat_Roll_Prefix = "Roll_";
		public const string Stat_Wins_Prefix = "Wins_";
		public const string Stat_Losses_Prefix = "Losses_";
		public const string Stat_GainXP = "GainXP";
		public const string Stat_EncountersSurvived = "EncountersSurvived";
		public const string Stat_DamageTaken = "DamageTaken";
		public const string Stat_TimeSpent = "TimeSpent";

		#endregion

		/// <summary>
		/// Joined to a Difficulty value, whose enum name becomes the rest of the key
		/// (Casual_PointTwo); the keys built at record time must match the ones in the mapping
		/// methods.
		/// </summary>
		public const string Leaderboard_Casual_Prefix = "Casual_";
		public const string Leaderboard_Campaign_Prefix = "Campaign_";

		/// <summary>
		/// Static so it survives between action callbacks; a game that ends or is abandoned
		/// before the next threat is confirmed clears it, so it never carries into the next game.
		/// </summary>
		private static bool _SuperSwarmEarned;

		/// <summary>
		/// Games saved with an older SavedAchievementSupportVersion are skipped by every check that
		/// compares against this value.
		/// </summary>
		public const int InitialAchievementSupportVersion = 1;


		#region Public methods

		/// <summary>
		/// Works out everything a finished game earns, collects it in three lists, then sends them
		/// at the end. Achievements and leaderboard increments go out only when the player is
		/// authenticated, while stats are always incremented and saved.
		/// </summary>
		public static void RecordEndGame (GameController game, Campaign campaign)
		{
			// Nothing is recorded before the base helper is initialized; the call only logs an
			// error.
			if( !_initialized )
			{
				UnityEngine.Debug.LogError ("SocialHelper.RecordEndGame called before initialization!");
				return;
			}

			if( game.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion )
			{
				UnityEngine.Debug.LogWarning ("Game version is too old for stats and achievements.");
				return;
			}

			UnityEngine.Debug.Log ("RecordEndGame: " + game.GameOverEndingResult);

			List<string> achievementsToAward = new List<string> ();
			List<string> leaderboardsToIncrement = new List<string>();
			List<string> statsToIncrement = new List<string>();

			// When the game is not over, all three lists stay empty and only SaveStats runs.
			if( game.IsGameOver )
			{
				if( game.GameOverEndingResult == EndingResult.WonGame )
				{
					foreach( HeroCardController h in game.HeroCardControllers )
					{
						// Each hero in the party earns its own win achievement and win stat, so a
						// two-hero win gives two of each.
						achievementsToAward.Add( Achievement_Win_Prefix + h.Identifier );

						string statIdentifier = Stat_Wins_Prefix + h.Identifier;
						statsToIncrement.Add( statIdentifier );
					}

					achievementsToAward.Add (Achievement_Defeat_Prefix + game.DungeonCardController.Identifier);

					string bossStatIdentifier = Stat_Wins_Prefix + game.DungeonCardController.Identifier;
					statsToIncrement.Add (bossStatIdentifier);

					// Only games outside a campaign feed the casual leaderboard for the game's
					// difficulty.
					if (campaign == null) {
						string key = Leaderboard_Casual_Prefix + game.Game.Difficulty;
						leaderboardsToIncrement.Add (key);
					}
					else if (campaign.IsCampaignOver) {
						achievementsToAward.Add (Achievement_CoreCampaignWin);
						if (campaign.LowestDifficulty == Difficulty.PointFearless) {
							achievementsToAward.Add (Achievement_CampaignWinFearless);
						}
						// Needs exactly five games; any other campaign length gets CoreCampaignWin
						// without this one.
						if (campaign.NumberOfGames == 5) {
							achievementsToAward.Add (Achievement_CampaignWinMinimum);
						}

						// The campaign score is submitted directly rather than through the list,
						// so it has its own authentication check; the score is the number of games
						// the campaign took.
						if (SocialHelper.IsAuthenticated ()) {
							string key = Leaderboard_Campaign_Prefix + campaign.LowestDifficulty;
							SocialHelper.RecordLeaderboardScore (key, campaign.NumberOfGames);
						}
					}

					// Both difficulty tests use >=, so they depend on the order of the Difficulty
					// enum values rather than on exact matches.
					if (game.Game.Difficulty >= Difficulty.PointTwo) {
						achievementsToAward.Add (Achievement_Difficulty_Prefix + Difficulty.PointTwo);
					}

					if (game.Game.Difficulty >= Difficulty.PointFearless) {
						achievementsToAward.Add (Achievement_Difficulty_Prefix + Difficulty.PointFearless);

						// Requires a dungeon difficulty of at least 2, checklists off and no
						// campaign, on top of the Fearless difficulty tested above.
						if (game.DungeonCardController.DungeonDifficulty >= 2 && !game.Game.IsUsingChecklists && campaign == null) {
							achievementsToAward.Add (Achievement_ThreeDotFearless);
						}
					}

					// Awarded only when the heroes' total damage taken during the boss fight is
					// zero.
					if (game.GetTotalAmountOfDamageTakenByHeroesDuringBossFight () == 0) {
						achievementsToAward.Add (Achievement_NoDamageBoss);
					}

					if (game.Journal.FindUsePotionEntries ().Count() == 0) {
						achievementsToAward.Add (Achievement_NoPotion);
					}

					// All is true for an empty hero list and for heroes with no items, so a party
					// that claimed no item cards at all qualifies.
					if (game.HeroCardControllers.All (h => h.NumberOfItems == 0)) {
						achievementsToAward.Add (Achievement_NoItemClaimed);
					}

					if (game.HeroCardControllers.All (h => h.NumberOfGainedSkills == 0)) {
						achievementsToAward.Add (Achievement_NoSkillClaimed);
					}

					// A win while the current level number is still 1 or 2 qualifies.
					if (game.CurrentLevelNumber <= 2) {
						achievementsToAward.Add (Achievement_LevelTwo);
					}

					// Fails if any room entered this game gave 2 or fewer experience points.
					if (!game.HasEnteredRoomThisGame (e => e.ExperiencePoints <= 2)) {
						achievementsToAward.Add (Achievement_NoTwoXP);
					}

					// Tries each Item value from Strength through Magic in enum order and may
					// award one Specialist achievement per value that passes every nested test.
					for (Item i = Item.Strength; i <= Item.Magic; i++) {
						// Every item card held by every hero must carry item i; a hero with no
						// item cards passes by default.
						if (game.HeroCardControllers.All((HeroCardController h) => h.ItemLocation.CardControllers.All((CardController c) => c.ToEncounter().Items.Contains(i)))) {
							// Every encounter skill card a hero holds must cost a die whose type
							// has the same integer value as i; cards that are not encounters pass.
							// The comparison relies on Item and the die type sharing numbering.
							if (game.HeroCardControllers.All ((HeroCardController h) => h.SkillLocation.CardControllers.All((CardController c) => { if (c.IsEncounter) { return (int?)c.ToEncounter().SkillController.CostDieType == (int)i; } else { return true; }}))) {
								// The journal must hold no skill use paid with a die of another
								// type; skill uses with no cost die are ignored.
								var otherDieTypeSkillUses = game.Journal.FindUseSkillEntries (e => e.SkillUsed.CostDieType.HasValue && (int?)e.SkillUsed.CostDieType != (int)i);

								if (otherDieTypeSkillUses.Count () == 0) {
									// Because every test above passes for a party with no items
									// and no skills, this demand for at least one use of a
									// matching-die skill is what stops that party earning every
									// Specialist award.
									var matchingDieTypeSkillUses = game.Journal.FindUseSkillEntries (e => e.SkillUsed.CostDieType.HasValue && (int?)e.SkillUsed.CostDieType == (int)i);
									if (matchingDieTypeSkillUses.Count () > 0) {
										string key = Achievement_Specialist_Prefix + i;
										achievementsToAward.Add (key);
									}
								}
							}
						}
					}

					// Specialist_Free needs every held encounter skill to be free and no journaled
					// skill use with a cost die at all.
					if (game.HeroCardControllers.All ((HeroCardController h) => h.SkillLocation.CardControllers.All((CardController c) => { if (c.IsEncounter) { return c.ToEncounter().SkillController.IsFree; } else { return true; }}))) {
						var usedSkillsEntries = game.Journal.FindUseSkillEntries (e => e.SkillUsed.CostDieType.HasValue);
						if (usedSkillsEntries.Count () == 0) {
							achievementsToAward.Add (Achievement_Specialist_Free);
						}
					}
				}
				else {

					// On a loss each hero and the dungeon gain a loss stat; no achievements are
					// checked here.
					foreach( HeroCardController h in game.HeroCardControllers )
					{
						string statIdentifier = Stat_Losses_Prefix + h.Identifier;
						statsToIncrement.Add( statIdentifier );
					}

					string bossStatIdentifier = Stat_Losses_Prefix + game.DungeonCardController.Identifier;
					statsToIncrement.Add( bossStatIdentifier );
				}
			}

			if( SocialHelper.IsAuthenticated() )
			{
				foreach( string achievement in achievementsToAward )
				{
					SocialHelper.AwardAchievement( achievement );
				}

				foreach( string leaderboard in leaderboardsToIncrement )
				{
					SocialHelper.IncrementLeaderboard( leaderboard, 1 );
				}
			}

			foreach( string stat in statsToIncrement )
			{
				SocialHelper.IncrementStat( stat, 1 );
			}

			// SaveStats runs even when nothing was added, including when the game was not over.
			SocialHelper.SaveStats();
		}

		/// <summary>
		/// Counts an abandoned game as a loss for every hero and the dungeon, using the saved model
		/// cards rather than controllers, and sends each stat at once without calling SaveStats.
		/// </summary>
		public static void RecordAbandonedGame (Game game)
		{
			// Cleared before the version check so a pending Super Swarm flag can never carry into
			// the next game, even for old saves.
			_SuperSwarmEarned = false;

			if( game.SavedAchievementSupportVersion < InitialAchievementSupportVersion )
			{
				UnityEngine.Debug.LogWarning ("Game version is too old for stats and achievements.");
				return;
			}

			foreach (HeroCard h in game.HeroCards) {
				string statIdentifier = Stat_Losses_Prefix + h.Identifier;
				SocialHelper.IncrementStat (statIdentifier, 1);
			}
			string bossStatIdentifier = Stat_Losses_Prefix + game.DungeonCard.Identifier;
			SocialHelper.IncrementStat (bossStatIdentifier, 1);
		}

		/// <summary>
		/// Looks the encounter up in the stored progress set under the DefeatEveryCoreEncounter
		/// key, which CheckChangeStateAction adds to.
		/// </summary>
		public static bool HasEncounterBeenDefeated(EncounterCardController encounter)
		{
			HashSet<string> defeatedEncounters = GetProgressHashset(Achievement_DefeatEveryCoreEncounter);
			return defeatedEncounters.Contains(encounter.Identifier);
		}

		/// <summary>
		/// Checks the encounter's skill identifier against the progress set that
		/// CheckGainSkillAction adds to.
		/// </summary>
		public static bool HasSkillBeenLearned(EncounterCardController encounter)
		{
			HashSet<string> learnedSkills = GetProgressHashset(Achievement_LearnEveryCoreSkill);
			return learnedSkills.Contains(encounter.SkillController.Identifier);
		}

		public static void CheckChangeStateAction(ChangeStateAction action)
		{
			if (action.GameController.Game.SavedAchievementSupportVersion < ODDSocialHelper.InitialAchievementSupportVersion)
				return;
			
			// Reaching ConfirmNextThreat is treated as surviving the current encounter: a pending
			// Super Swarm is awarded and the flag cleared, the encounter is reported as defeated,
			// and the survived counter rises.
			if (action.ToStateController.StateType == StateType.ConfirmNextThreat) {
				if (_SuperSwarmEarned) {
					SocialHelper.AwardAchievement (ODDSocialHelper.Achievement_SuperSwarm);
					_SuperSwarmEarned = false;
				}

				EncounterCardController encounter = action.GameController.CurrentEncounterCardController;
				// Only encounters from the "BaseGame" expansion count toward the core encounter
				// progress set; the two numbers are passed through unchanged.
				if (encounter != null && encounter.ExpansionIdentifier == "BaseGame") {
					SocialHelper.ReportHashsetProgress (ODDSocialHelper.Achievement_DefeatEveryCoreEncounter, encounter.Identifier, 44, 11);
				}
				// Counted on every entry into ConfirmNextThreat, even when no current encounter
				// exists.
				SocialHelper.IncrementStat (ODDSocialHelper.Stat_EncountersSurvived, 1);
			}
		}

		/// <summary>
		/// Any experience-to-potion conversion earns MaxLevel; the action itself carries no further
		/// test.
		/// </summary>
		public static void CheckConvertExperienceToPotionAction(ConvertExperienceToPotionAction action)
		{
			if( action.GameController.Game.SavedAchievementSupportVersion < ODDSocialHelper.InitialAchievementSupportVersion )
				return;

			SocialHelper.AwardAchievement (ODDSocialHelper.Achievement_MaxLevel);
		}

		public static void CheckWillPerformDescendAction(DescendAction action)
		{
			if( action.GameController.Game.SavedAchievementSupportVersion < ODDSocialHelper.InitialAchievementSupportVersion )
				return;

			// Descending with exactly 4 open doors in the door area earns MaximumFlee.
			if( action.GameController.NumberOfOpenDoorsInDoorArea == 4 )
			{
				SocialHelper.AwardAchievement (ODDSocialHelper.Achievement_MaximumFlee);
			}
		}

		public static void CheckGainExperiencePointsAction(GainExperiencePointsAction action)
		{
			if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
				return;

			// Adds the action's experience amount, not 1, to the XP stat.
			SocialHelper.IncrementStat (Stat_GainXP, action.ExperiencePoints);
		}

		public static void CheckGainSkillAction(GainSkillAction action)
		{
			if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
				return;

			// Only skills from "BaseGame" encounter cards count, and the skill's own identifier is
			// what enters the progress set.
			if (action.EncounterCardWithSkill.ExpansionIdentifier == "BaseGame") {
				SocialHelper.ReportHashsetProgress (ODDSocialHelper.Achievement_LearnEveryCoreSkill, action.SkillBeingGained.Identifier, 24, 6);
			}
		}

		public static void CheckGameOverAction(GameOverAction action)
		{
			// Cleared before the version check so a Super Swarm flag set in a game that ends now
			// is never awarded later.
			_SuperSwarmEarned = false;

			if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
				return;
			
			if (action.EndingResult == EndingResult.LostGame) {
				StateType currentState = action.GameController.CurrentStateController.StateType;
				// Only losses that happen in either boss state are checked, and only for a current
				// foe encounter that has an effect.
				if (currentState == StateType.PerformBoss1 || currentState == StateType.PerformBoss2) {
					EncounterCardController encounter = action.GameController.CurrentEncounterCardController;
					if (encounter != null && encounter.IsFoe && encounter.FoeController.HasEffect) {
						EffectController effect = encounter.FoeController.EffectController;
						// The foe effect's identifier chooses the achievement; effects other than
						// "Flames" and "Drain" award nothing.
						if (effect.Identifier == "Flames") {
							SocialHelper.AwardAchievement (Achievement_LoseToFlames);
						}
						else if (effect.Identifier == "Drain") {
							SocialHelper.AwardAchievement (Achievement_LoseToDrain);
						}
					}
				}
			}
		}

		/// <summary>
		/// Leaving a room with a Swarm foe earns SuperSwarm at once when its dynamic-value
		/// challenge box is fully covered and exactly 3 doors are open.
		/// </summary>
		public static void CheckLeaveRoomAction(LeaveRoomAction action)
		{
			if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
				return;

			if (action.RoomBeingLeft.IsFoe) {
				FoeController foe = action.RoomBeingLeft.FoeController;
				if (foe.HasEffect && foe.EffectController.Identifier == "Swarm") {
					// Takes the first of the foe's challenge boxes whose value is dynamic.
					ChallengeBoxController dynamicBox = foe.ChallengeBoxControllers.Where ((ChallengeBoxController c) => {
						return c.HasDynamicBoxValue;
					}).First ();
					if (dynamicBox.IsFullyCovered && action.GameController.NumberOfOpenDoorsInDoorArea == 3) {
						SocialHelper.AwardAchievement (Achievement_SuperSwarm);
					}
				}
			}
		}

		public static void CheckRevealDungeonBossAction(RevealDungeonBossAction action)
		{
			if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
				return;

			// The boss reveal is when the whole-game check runs on whether every encounter
			// challenge box was fully covered.
			if (action.GameController.HaveAllEncounterChallengeBoxesBeenFullyCoveredThisGame ()) {
				SocialHelper.AwardAchievement (Achievement_CoverEveryBox);
			}
		}
		public static void CheckSpendTimeAction(SpendTimeAction action)
		{
			if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
				return;

			// Adds the time the action spends, not 1, to the time stat.
			SocialHelper.IncrementStat (ODDSocialHelper.Stat_TimeSpent, action.AmountOfTimeBeingSpent);
		}

		/// <summary>
		/// Does two independent checks when consequences are suffered: CoverBadRoll for a foe whose
		/// consequences all were avoided despite a failing first roll, and setting the pending
		/// Super Swarm flag.
		/// </summary>
		public static void CheckSufferConsequencesAction(SufferConsequencesAction action)
		{
			if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
				return;

			EncounterCardController encounter = action.GameController.CurrentEncounterCardController;
			// The CoverBadRoll test only runs when no challenge box causes consequences for a foe
			// encounter.
			if (encounter != null && encounter.IsFoe && action.ChallengeBoxesCausingConsequences.Count () == 0) {
				bool allFailed = true;
				// Replays the challenge's initial rolls against each active box to learn whether
				// that first roll alone could have met any box.
				IEnumerable<InitialDieRollJournalEntry> rolls = action.GameController.GetInitialRollsForCurrentChallenge ();
				IEnumerable<ChallengeBoxController> activeBoxes = action.GameController.ActiveChallengeBoxesForCurrentChallenge;
				foreach (ChallengeBoxController box in activeBoxes) {
					// A box can use dice of its own type and wild dice, taken at the value they
					// had right after the roll.
					IEnumerable<int> values = rolls.Where(r => r.DieRolled.DieType == box.DieType || r.DieRolled.DieType == DieType.Wild).Select (r => r.DieValueAfterRoll);

					if (box.IsMultiBox) {
						// A multi-box adds those dice, so a box of 5 with a matching 3 and a wild
						// 2 is met (3 + 2 = 5) and CoverBadRoll is not awarded.
						if (box.BoxValue != null && values.Sum () >= box.BoxValue) {
							allFailed = false;
							break;
						}
					}
					else {
						// A single box needs one die at or above its value; with that 3 and 2
						// against a box of 5, neither reaches it. A box with no value is never
						// met.
						if (values.Any (r => box.BoxValue != null && r >= box.BoxValue)) {
							allFailed = false;
							break;
						}
					}
				}

				// The award goes out only when the initial roll met none of the active boxes, yet
				// no box ended up causing consequences.
				if (allFailed) {
					SocialHelper.AwardAchievement (Achievement_CoverBadRoll);
				}
			}


			if (encounter != null && encounter.IsFoe) {
				FoeController foe = encounter.FoeController;
				if (foe.HasEffect) {
					if (foe.HasEffect && foe.EffectController.Identifier == "Swarm") {
						ChallengeBoxController dynamicBox = foe.ChallengeBoxControllers.Where ((ChallengeBoxController c) => {
							return c.HasDynamicBoxValue;
						}).First ();
						// With 4 open doors the award waits in the flag until
						// CheckChangeStateAction sees ConfirmNextThreat, unlike the 3-door case in
						// CheckLeaveRoomAction, which awards at once.
						if (dynamicBox.IsFullyCovered && action.GameController.NumberOfOpenDoorsInDoorArea == 4) {
							_SuperSwarmEarned = true;
						}
					}
				}
			}
		}

		public static void CheckTakeDamageAction(TakeDamageAction action)
		{
			if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
				return;

			// Only damage dealt to a hero is counted; actions with no hero target are ignored.
			if (action.HeroTakingDamage != null) {
				SocialHelper.IncrementStat (Stat_DamageTaken, action.AmountOfDamage);
			}
		}

		/// <summary>
		/// Counts core heroes whose base game checklist is complete or has been prestiged and
		/// reports that count for CompleteCoreChecklists. It runs with no version check.
		/// </summary>
		public static void CheckForCoreGameCompletedChecklists(string exceptHero)
		{
			// The count starts at 1 and exceptHero is skipped in the loop, so exceptHero counts
			// whatever its saved checklist says; with two other finished heroes the count becomes
			// 3.
			int count = 1;
			foreach (string h in GameConstants.CoreGameHeroes) {
				if (h != exceptHero) {
					// Loads each hero's checklist, or creates one if none is found, before testing
					// it.
					Checklist checklist = GameSerializer.LoadOrCreateChecklist (h, "BaseGameChecklist");
					if (checklist.IsComplete || checklist.PrestigeCount > 0) {
						count++;
					}
				}
			}

			SocialHelper.IncrementAchievement (Achievement_CompleteCoreChecklists, count, 5, 1);
		}
		#endregion

		/// <summary>
		/// Adds one to the stat for the rolled face, so a 6 increments Roll_6.
		/// </summary>
		public static void RecordDieRoll(RollDiceActivation activation, int value)
		{
			// A null activation skips the version check, so the roll is always counted.
			if( activation != null && activation.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion )
				return;

			string statIdentifier = Stat_Roll_Prefix + value;
			SocialHelper.IncrementStat( statIdentifier, 1 );
		}


		/// <summary>
		/// Registers the Google Play achievement identifiers against the internal keys; a key built
		/// with a prefix has to come out as the same string that RecordEndGame and the Check
		/// methods award.
		/// </summary>
		public override void AddGooglePlayAchievementMappings ()
		{
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_01", Achievement_Win_Prefix + "Archer" );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_02", Achievement_Win_Prefix + "Mage" );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_03", Achievement_Win_Prefix + "Rogue" );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_04", Achievement_Win_Prefix + "Paladin" );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_05", Achievement_Win_Prefix + "Warrior" );

			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_06", Achievement_Win_Prefix + "Fanatic" );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_07", Achievement_Win_Prefix + "Caliana" );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_08", Achievement_Win_Prefix + "Witch" );

			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_09", Achievement_Defeat_Prefix + "DragonsCave" );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_10", Achievement_Defeat_Prefix + "HydrasReef" );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_11", Achievement_Defeat_Prefix + "LichsTomb" );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_12", Achievement_Defeat_Prefix + "MinotaursMaze" );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_13", Achievement_Defeat_Prefix + "YetisCavern" );

			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_14", Achievement_Defeat_Prefix + "PhoenixsDen" );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_15", Achievement_Defeat_Prefix + "CinderPlains" );
			 
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_16", Achievement_Difficulty_Prefix + Difficulty.PointTwo );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_17", Achievement_Difficulty_Prefix + Difficulty.PointFearless );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_18", Achievement_MaxLevel );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_19", Achievement_CompleteChecklist );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_20", Achievement_CompleteCoreChecklists );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_21", Achievement_DefeatEveryCoreEncounter );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_22", Achievement_LearnEveryCoreSkill );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_23", Achievement_NoDamageBoss );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_24", Achievement_CoverEveryBox );


			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_25", Achievement_ThreeDotFearless );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_26", Achievement_NoPotion );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_27", Achievement_NoItemClaimed );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_28", Achievement_NoSkillClaimed );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_29", Achievement_LevelTwo );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_30", Achievement_CoverBadRoll );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_31", Achievement_MaximumFlee );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_32", Achievement_SuperSwarm );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_33", Achievement_NoTwoXP );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_34", Achievement_LoseToFlames );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_35", Achievement_LoseToDrain );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_36", Achievement_Specialist_Prefix + Item.Strength );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_37", Achievement_Specialist_Prefix + Item.Agility );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_38", Achievement_Specialist_Prefix + Item.Magic );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_39", Achievement_Specialist_Free );

			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_40", Achievement_CoreCampaignWin );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_41", Achievement_CampaignWinMinimum );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_ACHIEVEMENT_ID_42", Achievement_CampaignWinFearless );
		}

		/// <summary>
		/// Registers one Google Play leaderboard per prefix and difficulty pair, for the keys
		/// RecordEndGame builds.
		/// </summary>
		public override void AddGooglePlayLeaderboardMappings ()
		{
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_LEADERBOARD_ID_01", Leaderboard_Casual_Prefix + Difficulty.PointZero );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_LEADERBOARD_ID_02", Leaderboard_Casual_Prefix + Difficulty.PointOne );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_LEADERBOARD_ID_03", Leaderboard_Casual_Prefix + Difficulty.PointTwo );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_LEADERBOARD_ID_04", Leaderboard_Casual_Prefix + Difficulty.PointFearless );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_LEADERBOARD_ID_05", Leaderboard_Campaign_Prefix + Difficulty.PointZero );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_LEADERBOARD_ID_06", Leaderboard_Campaign_Prefix + Difficulty.PointOne );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_LEADERBOARD_ID_07", Leaderboard_Campaign_Prefix + Difficulty.PointTwo );
			SocialHelper.AddGooglePlayMapping( "GOOGLE_PLAY_LEADERBOARD_ID_08", Leaderboard_Campaign_Prefix + Difficulty.PointFearless );
		}

		/// <summary>
		/// Fills the base class's Steam leaderboard map directly, from the same prefix and
		/// difficulty keys to numeric leaderboard identifiers.
		/// </summary>
		public override void AddSteamLeaderboardMappings ()
		{
			SocialHelper._steamLeaderboardMap[Leaderboard_Casual_Prefix + Difficulty.PointZero] = 2606138;
			SocialHelper._steamLeaderboardMap[Leaderboard_Casual_Prefix + Difficulty.PointOne] = 2606139;
			SocialHelper._steamLeaderboardMap[Leaderboard_Casual_Prefix + Difficulty.PointTwo] = 2606140;
			SocialHelper._steamLeaderboardMap[Leaderboard_Casual_Prefix + Difficulty.PointFearless] = 2606141;

			SocialHelper._steamLeaderboardMap[Leaderboard_Campaign_Prefix + Difficulty.PointZero] = 2650584;
			SocialHelper._steamLeaderboardMap[Leaderboard_Campaign_Prefix + Difficulty.PointOne] = 2650585;
			SocialHelper._steamLeaderboardMap[Leaderboard_Campaign_Prefix + Difficulty.PointTwo] = 2650586;
			SocialHelper._steamLeaderboardMap[Leaderboard_Campaign_Prefix + Difficulty.PointFearless] = 2650587;
		}
	}
}
