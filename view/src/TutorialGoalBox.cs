/*
 * Shows one tutorial goal's title and passes clicks to a callback supplied by whoever configured
 * it.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Handelabra.OneDeckDungeon.Engine;

namespace Handelabra.OneDeckDungeon.View
{
	public class TutorialGoalBox : MonoBehaviour
	{
		public TextMeshProUGUI TitleLabel;

		private Action _callback;

		// Use this for initialization
		private void Start()
		{
		}

		// Update is called once per frame
		private void Update()
		{
		}

		public void Clear()
		{
			// Clearing the callback as well means a click on an emptied box does nothing.
			this.TitleLabel.text = null;
			this._callback = null;
		}

		public void Configure(TutorialGoal goal, Action clickedCallback)
		{
			// Title templates are expanded when the title is shown, and each Configure replaces
			// the earlier callback.
			this.TitleLabel.text = goal.Title.ReplaceTemplates();
			this._callback = clickedCallback;
		}

		public void Clicked()
		{
			if (this._callback != null)
			{
				this._callback();
			}
		}
	}
}
