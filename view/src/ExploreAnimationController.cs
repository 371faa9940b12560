/*
 * Plays the explore animation. Each door mesh is shown only if the door area has a card at that
 * index and that card's encounter is among the explored doors. The door group is then raised by a
 * per-floor offset, and the torch animator is sped up and enabled.
 */
using System.Linq;
using UnityEngine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    public class ExploreAnimationController : MonoBehaviour
    {
        public Animator TorchAnimator;
        public MeshRenderer[] Doors;
        public float AnimationDuration;
        public Transform DoorParent;
        public float DungeonFloorYOffset;

        public void RunAnimation(Engine.Controller.ExploreAction action)
        {
            TorchAnimator.speed *= GameConstants.AnimationSpeedFactor;

            for (int i = 0; i < Doors.Length; i++)
            {
                // ElementAtOrDefault returns null past the end of the door area, so door meshes
                // beyond the card count are hidden.
                CardController door = action.GameController.DoorArea.CardControllers.ElementAtOrDefault(i);

                bool activeDoor = door != null && action.DoorsExplored != null && action.DoorsExplored.Contains(door.ToEncounter());
                Doors[i].gameObject.SetActive(activeDoor);
            }

            int dungeonFloorLevel = action.GameController.DungeonCardController.CurrentFloorNumber;
            Vector3 pos = DoorParent.position;
            // Floor 1 adds nothing; with an offset of 2 and floor 3, y rises by 2 × (3 − 1) = 4.
            pos.y += DungeonFloorYOffset * (dungeonFloorLevel - 1);
            DoorParent.position = pos;

            TorchAnimator.enabled = true;
        }
    }
}
