/*
 * Plays the exploration panel's explore animation for a performed action, then finishes processing
 * that action.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    public class ExploreActionView : GameActionView
    {
        public ExplorationPanel ExplorationPanel;

        public override void DidPerformAction(GameAction action)
        {
            StartCoroutine(AnimateThenFinishProcessing(ExplorationPanel.AnimateExploreAction((ExploreAction)action), action));
        }
    }
}
