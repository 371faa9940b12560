/*
 * Shows an effect choice's text with templates replaced and passes that choice to the handler when
 * clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
	public class SelectEffectButton : MonoBehaviour
	{
		public Button Button;
		public TextMeshProUGUI Label;

		public void Configure(EffectChoice choice, Action<EffectChoice> completionHandler)
		{
			Label.text = TextHelper.ReplaceTemplates(choice.OutputString, null);

			// Stops a reused button from firing earlier handlers.
			Button.onClick.RemoveAllListeners();
			Button.onClick.AddListener(() => completionHandler(choice));
		}
	}
}
