using System.Linq;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The base game's heroes and dungeons are always playable; the others only once bought from
    /// the store.
    /// </summary>
    public static class DLCHelper
    {
        public static bool IsHeroPlayable(string heroId) => GameConstants.CoreGameHeroes.Contains(heroId) || Platform.Store.IsPurchased(heroId);
        public static bool IsDungeonPlayable(string dungeonId) => GameConstants.CoreGameDungeons.Contains(dungeonId) || Platform.Store.IsPurchased(dungeonId);
    }
}
