/*
 * Describes one tutorial popup from JSON: its text plus optional goal, state, action, variant and
 * activation keys that GetPopup matches against. A key missing from the JSON leaves its property
 * null. Such a popup matches only GetPopup calls that skip that filter, and for variant, only
 * calls that pass a null variant.
 */
using Boomlagoon.JSON;
using UnityEngine;
using UnityEngine.UI;
using Handelabra.OneDeckDungeon.Engine;

namespace Handelabra.OneDeckDungeon.View
{
	public class TutorialPopup
	{
		public TutorialPopup(JSONObject jsonObject)
		{
			this.Text = jsonObject.GetString("text");

			if (jsonObject.ContainsKey("goal"))
			{
				// Goal and state names must match enum members exactly, or parsing throws and the
				// data model logs the error.
				this.GoalIdentifier = (TutorialDataModel.Goal) System.Enum.Parse(typeof(TutorialDataModel.Goal), jsonObject.GetString("goal"));
			}

			if (jsonObject.ContainsKey("state"))
			{
				this.State = (StateType) System.Enum.Parse(typeof(StateType), jsonObject.GetString("state"));
			}

			if (jsonObject.ContainsKey("action"))
			{
				this.Action = jsonObject.GetString("action");
			}

			if (jsonObject.ContainsKey("variant"))
			{
				this.Variant = jsonObject.GetString("variant");
			}

			if (jsonObject.ContainsKey("activation"))
			{
				this.Activation = jsonObject.GetString("activation");
			}
		}

		public string Text { get; set; }

		public StateType? State { get; private set; }

		public TutorialDataModel.Goal? GoalIdentifier { get; private set; }

		public string Action { get; private set; }

		public string Variant { get; private set; }

		public string Activation { get; private set; }


		/// <summary>
		/// HasBeenShown is saved and restored by list index, while WillBeShown is not saved; either
		/// one stops GetPopup from returning the popup again.
		/// </summary>
		public bool HasBeenShown { get; set; }

		public bool WillBeShown { get; set; }
	}
}
