using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// A hero's progression from game to game: checking all of a talent's boxes earns it. The
    /// basic focus's talents always count; of the others, only the chosen focus's.
    /// </summary>
    [System.Serializable]
    public class Checklist : BaseModel
    {
        public Checklist()
        {
        }

        public Checklist(string checklistIdentifier)
        {
            Checklist definition = Content.Load().Checklists.First(c => c.Identifier == checklistIdentifier);
            this.Identifier = checklistIdentifier;
            this.Focuses = definition.Focuses;
            this.BasicSkillCardDefinitions = definition.BasicSkillCardDefinitions;
        }

        public string Identifier { get; set; }
        public List<Focus> Focuses { get; set; }
        public List<BasicSkillCardDefinition> BasicSkillCardDefinitions { get; set; }
        public string? ChosenFocusIdentifier { get; set; }
        public string? ChosenBasicSkillIdentifier { get; set; }
        public int PrestigeCount { get; set; }

        public Focus? ChosenFocus => this.Focuses.FirstOrDefault(f => f.Identifier == this.ChosenFocusIdentifier);
        public BasicSkillCardDefinition? ChosenBasicSkill => this.BasicSkillCardDefinitions.FirstOrDefault(b => b.Identifier == this.ChosenBasicSkillIdentifier);
        public IEnumerable<Focus> ChoosableFocuses => this.Focuses.Where(f => !f.IsBasic && f.NumberOfEarnedTalents > 0);
        public IEnumerable<Talent> ActiveTalents => this.Focuses.Where(f => f.IsBasic || f == this.ChosenFocus).SelectMany(f => f.Talents).Where(t => t.IsEarned);
        public bool IsComplete => this.Focuses.SelectMany(f => f.Talents).All(t => t.IsEarned);

        /// <summary>
        /// A basic skill is taken into a game only once the basic-skill talent is earned.
        /// </summary>
        public bool HasEarnedBasicSkill => this.ActiveTalents.Any(t => t.TalentType == TalentType.BasicSkill);

        public void CheckCheckboxes(Talent talent, CheckboxColor color, int count)
        {
            foreach (Checkbox checkbox in talent.Checkboxes.Where(c => !c.IsChecked).Take(count))
            {
                checkbox.IsChecked = true;
                checkbox.Color = color;
            }
        }

        public void SetChosenFocus(string focusIdentifier)
        {
            this.ChosenFocusIdentifier = focusIdentifier;
        }

        public void SetChosenBasicSkill(string basicSkillIdentifier)
        {
            this.ChosenBasicSkillIdentifier = basicSkillIdentifier;
        }
    }

    [System.Serializable]
    public class Focus
    {
        public string Identifier { get; set; }
        public string Title { get; set; }
        public bool IsBasic { get; set; }
        public List<Talent> Talents { get; set; }
        public int NumberOfEarnedTalents => this.Talents.Count(t => t.IsEarned);
    }

    [System.Serializable]
    public class Talent
    {
        public string Identifier { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public TalentType TalentType { get; set; }

        /// <summary>
        /// The skill an earned talent gives the hero in a game.
        /// </summary>
        public Skill? SkillDefinition { get; set; }
        public bool HasSkill => this.SkillDefinition != null;
        public List<Checkbox> Checkboxes { get; set; }
        public bool IsEarned => this.Checkboxes.All(c => c.IsChecked);
        public int NumberOfUncheckedCheckboxes => this.Checkboxes.Count(c => !c.IsChecked);
    }

    [System.Serializable]
    public class Checkbox
    {
        public bool IsChecked { get; set; }
        public CheckboxColor Color { get; set; }
    }

    /// <summary>
    /// A basic skill a hero with an earned basic-skill talent may take into a game.
    /// </summary>
    [System.Serializable]
    public class BasicSkillCardDefinition : Card
    {
        public override CardType CardType => CardType.BasicSkill;
        public Skill Skill { get; set; }
    }

    /// <summary>
    /// A run of games with the same party, whose checklists go from game to game.
    /// </summary>
    [System.Serializable]
    public class Campaign
    {
        public int NumberOfHeroes { get; set; }
        public int NumberOfGames { get; set; }
        public List<Checklist> Checklists { get; set; } = new List<Checklist>();
        public Difficulty? LowestDifficulty { get; set; }
        public bool IsCampaignOver { get; set; }
        public List<string> WonDungeons { get; set; } = new List<string>();
    }
}
