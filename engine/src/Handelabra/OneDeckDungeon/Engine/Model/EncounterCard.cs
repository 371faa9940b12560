/*
 * Holds an encounter card's type, experience value, challenge and the rewards it may give as a
 * skill, potion or items. Potion starts unset and is filled in by Game's constructor from
 * PotionIdentifier.
 */
using System.Collections.Generic;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    [System.Serializable]
    public class EncounterCard : Card
    {
        public override CardType CardType => CardType.EncounterCard;
        public EncounterType EncounterType { get; set; }
        public int ExperiencePoints { get; set; }
        public bool IsDoorOpen { get; set; }
        public Challenge Challenge { get; set; }
        public Skill? Skill { get; set; }
        public string? PotionIdentifier { get; set; }
        public Potion? Potion { get; set; }
        public List<Item> Items { get; set; } = new List<Item>();
    }
}
