using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The dungeon: its floor on the front, with the kind of encounter being faced, and the boss
    /// on the back.
    /// </summary>
    public class DungeonCardView : CardView
    {
        public ChallengeView ChallengeView;
        public CanvasGroup TitleHeading;
        public TextMeshProUGUI FloorLabel;

        public override void Configure(CardController controller, bool frontSide)
        {
            Configure((DungeonCardController)controller, frontSide, null, null);
        }

        public void Configure(DungeonCardController dungeon, bool frontSide, EncounterType? encounterType, DieType? dieType)
        {
            base.Configure(dungeon, true);
            FloorLabel.text = frontSide ? $"Floor {dungeon.CurrentFloorNumber} {encounterType} {dieType}".TrimEnd() : "Boss";
            if (frontSide)
            {
                ChallengeView.Clear();
            }
            else
            {
                ChallengeView.Configure(dungeon.BossController);
            }
        }
    }
}
