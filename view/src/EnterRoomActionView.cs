/*
 * Plays the encounter panel's enter-room animation for a performed action, then finishes
 * processing that action.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    public class EnterRoomActionView : GameActionView
    {
        public EncounterPanel EncounterPanel;

        public override void DidPerformAction(GameAction action)
        {
            StartCoroutine(AnimateThenFinishProcessing(EncounterPanel.AnimateEnterRoomAction((EnterRoomAction)action), action));
        }
    }
}
