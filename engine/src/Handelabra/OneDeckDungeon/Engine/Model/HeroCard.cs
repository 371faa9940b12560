/*
 * Holds a hero's card data and the locations Game gives it. Side picks from Sides by CardSide,
 * which counts from 1. Skills joins the talent skills, the innate skill and the basic skill card's
 * skill, dropping any that are null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// A hero; Sides holds the solo side first and the two-hero side second.
    /// </summary>
    [System.Serializable]
    public class HeroCard : Card
    {
        public override CardType CardType => CardType.Hero;
        public List<HeroSide> Sides { get; set; }
        public int CardSide { get; set; }
        /// <summary>
        /// CardSide 1 reads Sides[0] and 2 reads Sides[1]; a value of 0 or one past the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public HeroSide Side => this.Sides[this.CardSide - 1];
        public int Wounds { get; set; }

        public Location DicePool { get; set; }
        public Location ItemLocation { get; set; }
        public Location SkillLocation { get; set; }
        public Location Tokens { get; set; }
        public Location HeroicFeatStorage { get; set; }
        public Skill InnateSkill { get; set; }
        public HeroicFeat HeroicFeat { get; set; }
        public List<Skill> TalentSkills { get; set; } = new List<Skill>();
        public BasicSkillCardDefinition? BasicSkillCard { get; set; }
        /// <summary>
        /// Builds a new list on each read, so adding to the result leaves the hero unchanged.
        /// </summary>
        public List<Skill> Skills => this.TalentSkills.Append(this.InnateSkill).Append(this.BasicSkillCard?.Skill).Where(s => s != null).ToList();
    }

    [System.Serializable]
    public class HeroSide
    {
        public int Health { get; set; }
        public Dictionary<DieType, int> Dice { get; set; }
    }
}
