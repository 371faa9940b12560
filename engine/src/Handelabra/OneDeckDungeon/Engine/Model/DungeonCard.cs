/*
 * Holds a dungeon card's difficulty, boss challenge and per-floor effects, with the current floor
 * counted from 1 and raised one step at a time by IncreaseDungeonFloor.
 */
using System.Collections.Generic;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    [System.Serializable]
    public class DungeonCard : Card
    {
        public override CardType CardType => CardType.Dungeon;
        public int DungeonDifficulty { get; set; }
        public int CurrentFloorNumber { get; set; } = 1;
        public Challenge Boss { get; set; }
        public List<DungeonFloor> Floors { get; set; } = new List<DungeonFloor>();

        public void IncreaseDungeonFloor()
        {
            this.CurrentFloorNumber++;
        }
    }
}
