/*
 * Holds tutorial goals and popups read from JSON and tracks which goals are active and which
 * popups and goals are done. The constructor reads three arrays: goals, initialGoals naming the
 * goals that start active, and popups. A parse failure is logged and keeps whatever was read up to
 * that point. GetPopup and FindNextGoal search the lists in file order, and GetSaveState and
 * LoadSaveState turn progress into a comma-separated list of popup indexes and goal names.
 */
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Debug = UnityEngine.Debug;

namespace Handelabra.OneDeckDungeon.View
{
	public class TutorialDataModel
	{
		/// <summary>
		/// Goal names in the JSON and in save strings are parsed against these member names, so
		/// renaming a member breaks existing data.
		/// </summary>
		public enum Goal
		{
			Explore,
			OpenDoor,
			FillDungeonBox,
			FillArmorBox,
			FillMultiBox,
			SurviveCombat,
			SurvivePeril,
			UseHeroicFeat,
			CreateHeroicDie,
			LearnSkill,
			EquipItem,
			IdentifyPotion,
			UseSkill,
			DrinkPotion,
			LevelUp,
			Descend,
			FightBoss,
			DefeatBoss
		}

		/// <summary>
		/// _allGoals keeps file order for FindNextGoal, and _goals finds goals by identifier; a
		/// repeated identifier replaces the map entry while both copies stay in the list.
		/// </summary>
		private List<TutorialGoal> _allGoals = new List<TutorialGoal>();
		private Dictionary<Goal,TutorialGoal> _goals = new Dictionary<Goal, TutorialGoal>();
		/// <summary>
		/// A popup's position in this list is its save-state key, so the popup order in the JSON
		/// must stay stable.
		/// </summary>
		private List<TutorialPopup> _popups = new List<TutorialPopup>();

		private List<TutorialGoal> _activeGoals = new List<TutorialGoal>();

		public TutorialDataModel(string jsonText)
		{
			try
			{
				var jsonObject = JSONObject.Parse(jsonText);
				var goalsArray = jsonObject.GetArray("goals");
				foreach (var goalValue in goalsArray)
				{
					var goalObject = goalValue.Obj;
					var goal = new TutorialGoal(goalObject);
					this._goals[goal.Identifier] = goal;
					this._allGoals.Add(goal);
				}

				var initialGoalsArray = jsonObject.GetArray("initialGoals");
				foreach (var initialGoalValue in initialGoalsArray)
				{
					// An unknown name throws from Enum.Parse, and a name with no goal entry throws
					// KeyNotFoundException; either one stops loading before the popups are read.
					var identifier = (Goal) Enum.Parse(typeof(Goal), initialGoalValue.Str);
					var goal = this._goals[identifier];
					this._activeGoals.Add(goal);
				}

				var popupsArray = jsonObject.GetArray("popups");
				foreach (var popupValue in popupsArray)
				{
					var popupObject = popupValue.Obj;
					var popup = new TutorialPopup(popupObject);
					this._popups.Add(popup);
				}
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}

		public Dictionary<Goal,TutorialGoal> Goals
		{
			get
			{
				return this._goals;
			}
		}

		public IEnumerable<TutorialGoal> ActiveGoals
		{
			get
			{
				return this._activeGoals;
			}
		}

		public void RemoveActiveGoal(TutorialGoal goal)
		{
			this._activeGoals.Remove(goal);
		}

		public void ReplaceActiveGoal(TutorialGoal oldGoal, TutorialGoal newGoal)
		{
			this._activeGoals.Replace(oldGoal, newGoal);
		}

		/// <summary>
		/// Only popups that are neither shown nor queued qualify. A null state, action or
		/// activation skips the filter on that field, but variant is always compared, so a null
		/// variant matches only popups without one. The first match in file order wins.
		/// </summary>
		public TutorialPopup GetPopup(StateType? state = null, string action = null, string variant = null, string activation = null)
		{
			var popups = this._popups.Where(p => !p.HasBeenShown && !p.WillBeShown);

			if (state.HasValue)
			{
				popups = popups.Where(p => p.State == state);
			}

			if (action != null)
			{
				popups = popups.Where(p => p.Action == action);
			}

			if (activation != null)
			{
				popups = popups.Where(p => p.Activation == activation);
			}

			popups = popups.Where(p => p.Variant == variant);

			return popups.FirstOrDefault();
		}

		public TutorialGoal FindNextGoal(TutorialGoal goal)
		{
			// Returns the first goal in file order that is not active, is not the given goal and
			// is not accomplished, or null when none is left.
			var goals = this._allGoals.Except(this.ActiveGoals).Where(g => g != goal && !g.Accomplished);
			return goals.FirstOrDefault();
		}

		/// <summary>
		/// Example: popups 0 and 2 shown and LevelUp accomplished give the entries 0, 2 and
		/// "LevelUp", passed to ToRecursiveString with a comma separator.
		/// </summary>
		public string GetSaveState()
		{
			var saveStateEntries = new List<object>();
			for (var popupIndex = 0; popupIndex < this._popups.Count; popupIndex++)
			{
				var popup = this._popups.ElementAt(popupIndex);
				if (popup.HasBeenShown)
				{
					saveStateEntries.Add(popupIndex);
				}
			}

			foreach (var goal in this._allGoals.Where(g => g.Accomplished))
			{
				saveStateEntries.Add(goal.Identifier.ToString());
			}

			return saveStateEntries.ToRecursiveString(",");
		}

		public void LoadSaveState(string state)
		{
			// Numbers restore popups, anything else is read as a goal name; empty entries are
			// skipped, and an unknown name throws from Enum.Parse.
			var saveStateEntries = state.Split(',', StringSplitOptions.RemoveEmptyEntries);
			foreach (var entry in saveStateEntries)
			{
				var index = 0;
				if (int.TryParse(entry, out index))
				{
					// An index past the end of the popup list is ignored instead of throwing.
					var popup = this._popups.ElementAtOrDefault(index);
					if (popup != null)
					{
						popup.HasBeenShown = true;
					}
				}
				else
				{
					var identifier = (Goal) Enum.Parse(typeof(Goal), entry);
					if (this._goals.ContainsKey(identifier))
					{
						var goal = this._goals[identifier];
						goal.Accomplished = true;
						// An accomplished goal that was active is replaced by the next
						// unaccomplished goal, which repeats the in-game progression while the
						// save is read.
						if (this._activeGoals.Contains(goal))
						{
							this._activeGoals.Remove(goal);
							var newGoal = this.FindNextGoal(goal);
							if (newGoal != null)
							{
								this._activeGoals.Add(newGoal);
							}
						}
					}
				}
			}
		}
	}
}
