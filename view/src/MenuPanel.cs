/*
 * Menu button handlers: quitting logs an analytics event and returns to the root menu, while help
 * opens the help screen matched to the current game state type.
 */
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
	public class MenuPanel : MonoBehaviour
	{
		public GameViewController GameViewController;

		/// <summary>
		/// A game quit before its end is recorded as abandoned.
		/// </summary>
		public void QuitClicked()
		{
			AnalyticsHelper.LogEvent("Quit", true, true);

			if (!GameViewController.GameController.IsGameOver)
			{
				ODDSocialHelper.RecordAbandonedGame(GameViewController.GameController.Game);
			}

			MenuController.PopToRootViewController();
		}

		public void HelpClicked()
		{
			HelpViewController.ShowForGameState(GameViewController.GameController.Game.CurrentState.StateType);
		}
	}
}
