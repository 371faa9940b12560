using System;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Changes a hero's checklist, tells the screens, and saves it for a known hero.
    /// </summary>
    public class ChecklistController
    {
        public ChecklistController(Checklist checklist, Game? game, Campaign? campaign, string? heroIdentifier = null)
        {
            this.Checklist = checklist;
            this.Game = game;
            this.Campaign = campaign;
            this.HeroIdentifier = heroIdentifier;
        }

        public event Action<ChecklistController, Focus>? OnFocusChosenInvoker;
        public event Action<ChecklistController, Checkbox>? OnCheckboxChangedInvoker;
        public event Action<ChecklistController, BasicSkillCardDefinition>? OnBasicSkillChosenInvoker;

        public Checklist Checklist { get; private set; }

        /// <summary>
        /// The game being played, null on the screens before a game.
        /// </summary>
        public Game? Game { get; private set; }
        public Campaign? Campaign { get; private set; }
        public string? HeroIdentifier { get; private set; }

        public void ChooseFocus(Focus focus)
        {
            this.Checklist.SetChosenFocus(focus.Identifier);
            Save();
            this.OnFocusChosenInvoker?.Invoke(this, focus);
        }

        /// <summary>
        /// A box can be marked on any talent not yet earned of a known hero's checklist or a campaign's.
        /// </summary>
        public bool CanMarkCheckbox(Talent talent) => (this.HeroIdentifier != null || this.Campaign != null) && !talent.IsEarned;

        /// <summary>
        /// A box that can't be marked (the talent is earned) is refused.
        /// </summary>
        public void MarkCheckbox(Talent talent, bool save)
        {
            if (!CanMarkCheckbox(talent))
            {
                return;
            }
            Checkbox checkbox = talent.Checkboxes.First(c => !c.IsChecked);
            this.Checklist.CheckCheckboxes(talent, CheckboxColor.Green, 1);
            if (save)
            {
                Save();
            }
            this.OnCheckboxChangedInvoker?.Invoke(this, checkbox);
        }

        /// <summary>
        /// Moves the chosen basic skill on to the next one; after the last, none is chosen. Refused
        /// until the basic-skill talent is earned.
        /// </summary>
        public void ToggleChosenBasicSkill()
        {
            if (!this.Checklist.HasEarnedBasicSkill)
            {
                return;
            }
            var definitions = this.Checklist.BasicSkillCardDefinitions;
            BasicSkillCardDefinition? next = definitions.ElementAtOrDefault(definitions.IndexOf(this.Checklist.ChosenBasicSkill) + 1);
            this.Checklist.SetChosenBasicSkill(next?.Identifier);
            Save();
            this.OnBasicSkillChosenInvoker?.Invoke(this, next);
        }

        private void Save()
        {
            if (this.HeroIdentifier != null)
            {
                GameSerializer.SaveChecklist(this.HeroIdentifier, this.Checklist);
            }
        }
    }
}
