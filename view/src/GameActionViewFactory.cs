/*
 * Picks the view that shows a performed action: for each action type listed, the view component of
 * that type on this object; for any other action, the first view on this object or its children
 * whose type is exactly GameActionView, which reports the action done at once.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Finds the view of a performed action among the action views on its own object.
    /// </summary>
    public class GameActionViewFactory : MonoBehaviour
    {
        public GameActionView GetViewForAction(GameAction action, GameViewController viewController)
        {
            GameActionView view = action switch
            {
                MoveDieAction => GetComponent<MoveDieActionView>(),
                MovePoisonTokensAction => GetComponent<MovePoisonTokensActionView>(),
                OpenDoorAction => GetComponent<OpenDoorActionView>(),
                ReplaceSkillAction => GetComponent<ReplaceSkillActionView>(),
                PreventWoundsAction => GetComponent<PreventWoundsActionView>(),
                ExploreAction => GetComponent<ExploreActionView>(),
                EnterRoomAction => GetComponent<EnterRoomActionView>(),
                _ => GetComponentsInChildren<GameActionView>().First(v => v.GetType() == typeof(GameActionView))
            };
            // The view needs the controller so that it can call FinishedProcessingAction once it
            // has shown the action.
            view.GameViewController = viewController;
            return view;
        }
    }
}
