/*
 * Editor-created asset that holds one card view prefab per card kind and face: encounter and
 * dungeon fronts and backs, heroes, stairs, levels and basic skills.
 */
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    [CreateAssetMenu]
    public class CardViewPrefabs : ScriptableObject
    {
        public CardView EncounterCardFrontPrefab;
        public CardView EncounterCardBackPrefab;
        public CardView HeroCardPrefab;
        public CardView DungeonCardFrontPrefab;
        public CardView DungeonCardBackPrefab;
        public CardView StairsCardPrefab;
        public CardView LevelCardPrefab;
        public CardView BasicSkillCardPrefab;
    }
}
