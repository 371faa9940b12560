/*
 * Runs the loot step by offering a ClaimLootActivation and branching on the loot type chosen in
 * its response. Experience goes through GainExperience. A skill choice on a card without a skill
 * reward identifies its potion. Item or skill loot goes to a hero picked by ForHero. If that hero
 * is full, TakeNewLootActivation lets the player swap out a held card or discard the new one.
 */
using System;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// The defeated encounter becomes loot: an item for a hero, a skill (or the potion it
    /// shows), or experience.
    /// </summary>
    public class LootStateController : StateController
    {
        public LootStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            // The encounter is held in a local, so the callbacks below act on this card instead of
            // reading the current encounter when they run.
            EncounterCardController encounter = this.CurrentEncounterCardController;
            this.GameController.Activate(new ClaimLootActivation(this.GameController, this, encounter, a =>
            {
                if (a.LootType == LootType.ExperiencePoints)
                {
                    GainExperience(encounter);
                }
                else if (a.LootType == LootType.Skill && !encounter.HasSkillReward)
                {
                    // Choosing skill loot from a card that has no skill reward takes its potion
                    // instead.
                    IdentifyPotion(encounter);
                }
                else
                {
                    ForHero(hero => TakeLoot(hero, encounter, a.LootType));
                }
            }));
        }

        private void ForHero(Action<HeroCardController> then)
        {
            // With one hero no choice is asked; otherwise a select-card activation lets the
            // players pick which hero takes the loot.
            if (this.NumberOfHeroes == 1)
            {
                then(this.OnePlayerHero);
            }
            else
            {
                ActivateSelectCard(this.HeroCardControllersAsCardControllers, SelectCardsReason.HeroToTakeLoot, a => then(a.SelectedCard.ToHero()));
            }
        }

        private void TakeLoot(HeroCardController hero, EncounterCardController encounter, LootType lootType)
        {
            bool isItem = lootType == LootType.Item;
            // Items are limited by the current level's maximum and skills by the game controller's
            // check. Example: with a maximum of 2, a hero holding 1 item gains the new one at
            // once, while a hero holding 2 gets the swap prompt.
            if (isItem ? hero.NumberOfItems < this.CurrentLevelController.MaximumNumberOfItems : !this.GameController.HasMaximumNumberOfSkills(hero))
            {
                GainLoot(hero, encounter, isItem);
            }
            else
            {
                this.GameController.Activate(new TakeNewLootActivation(this.GameController, this, hero, encounter, lootType, a =>
                {
                    // A null card to replace means the swap was declined, so the new loot is
                    // discarded.
                    if (a.CardToReplace != null)
                    {
                        if (isItem)
                        {
                            // The old item is discarded before the new one is added, which keeps
                            // the hero within the item limit.
                            MoveCard(a.CardToReplace, this.Discard);
                            GainLoot(hero, encounter, isItem);
                        }
                        else
                        {
                            // Skills are swapped in one ReplaceSkillAction, which also moves
                            // ownership from the old skill to the new one.
                            this.GameController.DoAction(new ReplaceSkillAction(this.GameController, this.GameController.Game, this, hero, a.CardToReplace.ToEncounter(), encounter));
                        }
                    }
                    else
                    {
                        MoveCard(encounter, this.Discard);
                    }
                }));
            }
        }

        private void GainLoot(HeroCardController hero, EncounterCardController encounter, bool isItem)
        {
            if (isItem)
            {
                MoveCard(encounter, hero.ItemLocation);
            }
            else
            {
                this.GameController.DoAction(new GainSkillAction(this.GameController, this.GameController.Game, this, hero, encounter));
            }
        }

        private void IdentifyPotion(EncounterCardController encounter)
        {
            // A potion is added to ActivePotions only if it is not yet identified, so it is never
            // listed twice; the card is discarded either way.
            if (!this.GameController.IsPotionIdentified(encounter.PotionController.Identifier))
            {
                this.GameController.Game.ActivePotions.Add(encounter.PotionController.Potion);
            }
            MoveCard(encounter, this.Discard);
        }

        /// <summary>
        /// Experience goes under the level; enough of it raises the level, and at the last level
        /// it may become potion tokens.
        /// </summary>
        private void GainExperience(EncounterCardController encounter)
        {
            this.GameController.DoAction(new GainExperiencePointsAction(this.GameController, this.GameController.Game, this, encounter));
            LevelController level = this.CurrentLevelController;
            // The level rises only when the level has a threshold and the experience reaches it;
            // example: a threshold of 4 with 4 points levels up.
            if (level.ExperienceToLevelUp.HasValueWhere(xp => level.CurrentLevelExperiencePoints >= xp))
            {
                // The experience cards are discarded first and the level number is raised next, so
                // the potion tokens granted are read from the new level's controller.
                MoveCards(level.ExperienceLocation.CardControllers, this.Discard);
                this.GameController.Game.CurrentLevelNumber++;
                AdjustPotionTokens(this.CurrentLevelController.NumberOfPotionTokensGained);
            }
            else if (level.ExperienceToLevelUp == null && level.ExperienceToGainPotionToken.HasValueWhere(xp => level.CurrentLevelExperiencePoints >= xp))
            {
                // When there is no further level and the potion threshold is met, two offers are
                // made together: convert the experience or continue. Each response calls
                // DeactivateAll(false) first.
                this.GameController.Activate(new ConvertExperienceToPotionActivation(this.GameController, this, a =>
                {
                    DeactivateAll(false);
                    this.GameController.DoAction(new ConvertExperienceToPotionAction(this.GameController, this.GameController.Game, this));
                }));
                this.GameController.Activate(new ContinueActivation(this.GameController, this, ContinueReason.DontConvertToPotion, a => DeactivateAll(false)));
            }
        }

        /// <summary>
        /// Loot always leads to the end of the encounter, whatever was chosen.
        /// </summary>
        public override StateController GetNextStateController() => FindStateController(StateType.EndOfEncounter);
    }
}
