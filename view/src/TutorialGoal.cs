/*
 * Wraps one goal entry from the tutorial JSON; identifier, title and description are fixed when it
 * is built, while Accomplished stays writable for progress and save loading.
 */
using UnityEngine;
using UnityEngine.UI;
using Boomlagoon.JSON;
using TMPro;
using Handelabra.OneDeckDungeon.Engine;

namespace Handelabra.OneDeckDungeon.View
{
	public class TutorialGoal
	{
		public TutorialGoal(JSONObject jsonObject)
		{
			// The identifier must match a Goal member name exactly, or Enum.Parse throws and
			// aborts the data model's loading.
			this.Identifier = (TutorialDataModel.Goal) System.Enum.Parse(typeof(TutorialDataModel.Goal), jsonObject.GetString("identifier"));
			this.Title = jsonObject.GetString("title");
			this.Description = jsonObject.GetString("description");
		}

		public TutorialDataModel.Goal Identifier { get; private set; }

		public string Title { get; private set; }

		public string Description { get; private set; }

		public bool Accomplished { get; set; }
	}
}
