/*
 * Shared base for the engine's controllers: each reaches the game model through GameController,
 * maps model objects to their controllers, and changes the game through helpers. Many changes are
 * wrapped as GameAction objects and passed to GameController.DoAction, while choices for the
 * players are raised as Activation objects through GameController.Activate. The continuation is
 * passed as a callback that runs when the activation completes. Multi-step helpers such as
 * GainDice chain those callbacks, so later steps happen only after the players answer. Some
 * helpers, such as MoveCard, AdjustStairsTokens and ResetDice, change the model directly without
 * an action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Base of every controller, state and action: what they read of the game, how they find
    /// each other's controllers, and the helpers that perform actions and raise activations.
    /// </summary>
    public abstract class BaseController
    {
        public BaseController(GameController gameController)
        {
            this.GameController = gameController;
        }

        public GameController GameController { get; protected set; }

        /// <summary>
        /// Null here; CardController overrides it with its card, and helpers such as MoveCard cast
        /// it back to the model type they expect.
        /// </summary>
        public virtual BaseModel BaseModel => null;

        #region GAME
        public int NumberOfHeroes => this.GameController.Game.HeroCards.Count();
        public bool IsForestOfShadowsMode => this.GameController.Game.IsForestOfShadowsMode;
        /// <summary>
        /// Built anew on each read by mapping the game's hero cards to their controllers, in the
        /// game's hero order.
        /// </summary>
        public IEnumerable<HeroCardController> HeroCardControllers => this.GameController.Game.HeroCards.Select(FindHeroCardController);
        public IEnumerable<CardController> HeroCardControllersAsCardControllers => this.HeroCardControllers;

        /// <summary>
        /// The hero in solo play, and the first hero in a two-hero game.
        /// </summary>
        public HeroCardController OnePlayerHero => this.HeroCardControllers.First();
        /// <summary>
        /// A direct cast, so a controller of another kind throws InvalidCastException instead of
        /// giving null.
        /// </summary>
        public DungeonCardController DungeonCardController => (DungeonCardController)FindCardController(this.GameController.Game.DungeonCard);
        public int CurrentDungeonFloorNumber => this.DungeonCardController.CurrentFloorNumber;
        public StairsCardController StairsCardController => (StairsCardController)FindCardController(this.GameController.Game.StairsCard);

        /// <summary>
        /// The stairs card shows once the dungeon deck is empty.
        /// </summary>
        public bool IsStairsCardVisible => this.TimeRemaining == 0;
        /// <summary>
        /// Time is counted as the cards left in the dungeon deck, which is why IsStairsCardVisible
        /// turns true once this reaches 0.
        /// </summary>
        public int TimeRemaining => this.GameController.Game.Deck.NumberOfCards;
        public Journal Journal => this.GameController.Game.Journal;
        public Die PoisonDie => this.GameController.Game.PoisonDie;

        public LocationController GeneralSupply => FindLocationController(this.GameController.Game.GeneralSupply);
        public LocationController Deck => FindLocationController(this.GameController.Game.Deck);
        public LocationController Discard => FindLocationController(this.GameController.Game.Discard);
        public LocationController DoorArea => FindLocationController(this.GameController.Game.DoorArea);
        public LocationController OutOfGame => FindLocationController(this.GameController.Game.OutOfGame);

        /// <summary>
        /// The state controller is found by the current state's type, not by the state object
        /// itself.
        /// </summary>
        public StateController? CurrentStateController => this.GameController.Game.CurrentState == null ? null : FindStateController(this.GameController.Game.CurrentState.StateType);
        public ChallengeController? CurrentChallengeController => this.GameController.Game.CurrentChallenge == null
            ? null
            : (ChallengeController)this.GameController.FindController(this.GameController.Game.CurrentChallenge);
        public bool IsCurrentChallengeBoss() => this.CurrentChallengeController?.IsBoss == true;
        public bool IsCurrentChallengePeril() => this.CurrentChallengeController is PerilController;
        /// <summary>
        /// Any current challenge that is not a peril counts as combat, bosses included.
        /// </summary>
        public bool IsCurrentChallengeCombat() => this.CurrentChallengeController != null && !IsCurrentChallengePeril();
        /// <summary>
        /// Null at any step, such as no challenge, a challenge that is not a peril, or no option
        /// chosen, gives null.
        /// </summary>
        public DieType? CurrentPerilOptionDieType => (this.CurrentChallengeController as PerilController)?.CurrentPerilOptionController?.ChallengeBoxController?.DieType;
        public EncounterCardController? CurrentEncounterCardController => this.GameController.Game.CurrentEncounterCard == null
            ? null
            : FindCardController(this.GameController.Game.CurrentEncounterCard).ToEncounter();

        /// <summary>
        /// The boxes of the current challenge; for a peril, the box of the chosen option.
        /// </summary>
        public IEnumerable<ChallengeBoxController> ActiveChallengeBoxesForCurrentChallenge => IsCurrentChallengePeril()
            ? ((PerilController)this.CurrentChallengeController).CurrentPerilOptionController?.ChallengeBoxController.ToEnumerable() ?? Enumerable.Empty<ChallengeBoxController>()
            : this.CurrentChallengeController?.ChallengeBoxControllers ?? Enumerable.Empty<ChallengeBoxController>();
        public IEnumerable<EncounterCardController> OpenDoorsInDoorArea => this.DoorArea.EncounterCardControllers.Where(e => e.IsDoorOpen);
        public int NumberOfOpenDoorsInDoorArea => this.OpenDoorsInDoorArea.Count();
        public int NumberOfPotionTokens => this.GameController.Game.PotionTokens;

        /// <summary>
        /// A potion is paid with a token of the party's or one that a heroic feat holds (Mix).
        /// </summary>
        public bool HasPotionTokenToSpend => this.NumberOfPotionTokens > 0
            || this.HeroCardControllers.Any(h => h.HeroicFeatController.HeroicFeat.PotionTokens > 0);
        /// <summary>
        /// Levels is indexed from 0 while CurrentLevelNumber counts from 1, so level 1 reads
        /// Levels[0].
        /// </summary>
        public LevelController CurrentLevelController => FindLevelController(this.GameController.Game.Levels[this.GameController.Game.CurrentLevelNumber - 1]);
        public bool IsCurrentState(StateType stateType) => this.CurrentStateController?.StateType == stateType;
        public bool IsGameOver => this.GameController.Game.GameOverEndingResult.HasValue;
        public int GetMaximumNumberOfDoors() => 4;
        #endregion GAME

        #region FIND
        /// <summary>
        /// The lookups use as-casts, so a controller of another kind gives null rather than an
        /// exception.
        /// </summary>
        public CardController FindCardController(Card card) => this.GameController.FindController(card) as CardController;
        public HeroCardController FindHeroCardController(HeroCard heroCard) => FindCardController(heroCard) as HeroCardController;
        public LevelController FindLevelController(Level level) => FindCardController(level) as LevelController;
        public LocationController FindLocationController(Location location) => this.GameController.FindController(location) as LocationController;
        /// <summary>
        /// First throws InvalidOperationException if the game holds no state of that type.
        /// </summary>
        public StateController FindStateController(StateType stateType) => this.GameController.FindController(this.GameController.Game.States.First(s => s.StateType == stateType)) as StateController;
        public Challenge FindChallenge(BossController boss) => (Challenge)boss.BaseModel;
        public IEnumerable<Die> FindDice(Func<Die, bool> criteria) => this.GameController.Game.Dice.Where(criteria);
        public EffectController ToEffect() => this as EffectController;
        /// <summary>
        /// Null in solo play, when there is no other hero.
        /// </summary>
        public HeroCardController FindPartner(HeroCardController hero) => this.HeroCardControllers.FirstOrDefault(h => h != hero);
        public IEnumerable<ChallengeBoxController> FindActiveChallengeBoxes(Func<ChallengeBoxController, bool> criteria) => this.ActiveChallengeBoxesForCurrentChallenge.Where(criteria);
        public bool DoAnyArmorBoxesHaveSpaceForMoreDice() => FindActiveChallengeBoxes(b => b.IsArmor && b.HasSpaceForMoreDice).Any();

        /// <summary>
        /// Dice the players can take: those in the general supply.
        /// </summary>
        public IEnumerable<Die> FindAvailableDice(Func<Die, bool> criteria) => this.GeneralSupply.FindDiceAtLocation(criteria);

        /// <summary>
        /// Dice the players may discard to free one up: those in the heroes' pools.
        /// </summary>
        public IEnumerable<Die> FindDiscardableDice(Func<Die, bool> criteria) => this.HeroCardControllers.SelectMany(h => h.DicePool.Dice).Where(criteria).ToList();
        /// <summary>
        /// Only uses recorded on the current dungeon floor count; a use on an earlier floor leaves
        /// the skill free again.
        /// </summary>
        public bool HasSkillBeenUsedThisFloor(SkillController skill) => this.Journal.FindUseSkillEntries(e => e.SkillUsed == skill.Skill && e.FloorNumber == this.CurrentDungeonFloorNumber).Any();
        /// <summary>
        /// Copied to a list, so callers such as DeactivateAll can remove activations while looping
        /// over the result.
        /// </summary>
        public IEnumerable<T> FindActivations<T>(Func<T, bool> criteria) where T : Activation => this.GameController.Activations.OfType<T>().Where(criteria).ToList();
        public bool IsActivated<T>(Func<T, bool> criteria) where T : Activation => FindActivations(criteria).Any();

        /// <summary>
        /// With no criteria any action of the type matches; with criteria, the action must also
        /// pass them.
        /// </summary>
        public bool IsChangeStateAction(GameAction action, Func<ChangeStateAction, bool>? criteria = null) => IsAction(action, criteria);
        public bool IsTakeDamageAction(GameAction action, Func<TakeDamageAction, bool>? criteria = null) => IsAction(action, criteria);
        public bool IsAdjustPotionTokensAction(GameAction action, Func<AdjustPotionTokensAction, bool>? criteria = null) => IsAction(action, criteria);
        public bool IsOpenDoorAction(GameAction action, Func<OpenDoorAction, bool>? criteria = null) => IsAction(action, criteria);
        public bool IsGainExperiencePointsAction(GameAction action) => action is GainExperiencePointsAction;
        public bool IsExploreAction(GameAction action) => action is ExploreAction;
        public bool IsFleeAction(GameAction action) => action is FleeAction;
        public bool IsHealDamageAction(GameAction action) => action is HealDamageAction;
        private static bool IsAction<T>(GameAction action, Func<T, bool>? criteria) where T : GameAction => action is T a && (criteria == null || criteria(a));

        public IEnumerable<ChallengeBoxController> CreateChallengeBoxControllers(IEnumerable<ChallengeBox> challengeBoxes)
        {
            // Each box controller is registered through GameController.Add; ToList runs the Select
            // once, so enumerating the result again does not register more controllers.
            return challengeBoxes.Select(box => this.GameController.Add(new ChallengeBoxController(this.GameController, box))).ToList();
        }
        #endregion FIND

        #region ACTIONS
        /// <summary>
        /// Changes the model directly rather than through DoAction.
        /// </summary>
        public void MoveCard(CardController card, LocationController destination)
        {
            ((Location)destination.BaseModel).AddCard(card.Card);
        }

        public void MoveCards(IEnumerable<CardController> cards, LocationController destination)
        {
            // The cards are copied to a list first, so moving them does not disturb the
            // enumeration when they come from a location that changes as they leave.
            foreach (CardController card in cards.ToList())
            {
                MoveCard(card, destination);
            }
        }

        public void ShuffleCards(LocationController location)
        {
            ((Location)location.BaseModel).Shuffle(this.GameController.Random);
        }

        public void MoveDie(Die die, LocationController destination, MoveDieReason reason)
        {
            this.GameController.DoAction(new MoveDieAction(this.GameController, this.GameController.Game, this, die, destination, reason));
        }

        public void MoveDice(IEnumerable<Die> dice, LocationController destination, MoveDieReason reason)
        {
            foreach (Die die in dice.ToList())
            {
                MoveDie(die, destination, reason);
            }
        }

        /// <summary>
        /// Discarded dice go back to the general supply without their values.
        /// </summary>
        public void DiscardDice(IEnumerable<Die> dice)
        {
            MoveDice(dice, this.GeneralSupply, MoveDieReason.Discard);
            ResetDice(dice);
        }

        public void ReturnAllEncounterDiceToGeneralSupply()
        {
            // Gathers the dice in the heroes' pools and on the current challenge's active boxes
            // into one list before discarding, so the query is not read again after the dice have
            // moved.
            DiscardDice(this.HeroCardControllers.SelectMany(h => h.DicePool.Dice).Concat(this.ActiveChallengeBoxesForCurrentChallenge.SelectMany(b => b.Dice)).ToList());
        }

        public void MoveAndRollDice(IEnumerable<Die> dice, RollDiceReason reason, LocationController destination, HeroCardController roller)
        {
            // The move is tagged HeroInventoryEquipItem whatever the roll reason is; the roll is
            // then raised as an activation for the roller alone.
            MoveDice(dice, destination, MoveDieReason.HeroInventoryEquipItem);
            ActivateRollDice(dice, reason, roller);
        }

        /// <summary>
        /// Hands a general supply die of the type on; with none there, the players first discard
        /// one of that type from their pools. With none to discard either, there is no die to hand
        /// on.
        /// </summary>
        public void FindDieInGeneralSupplyAllowDiscardIfNotFound(DieType dieType, Action<Die> then)
        {
            Die die = this.GeneralSupply.FindDieAtLocation(d => d.IsDieType(dieType));
            var discardable = FindDiscardableDice(d => d.IsDieType(dieType));
            // A supply die is preferred. With no die of the type in the supply or the pools, then
            // is never called, so a caller that continues inside it, such as GainDice, goes no
            // further.
            if (die != null)
            {
                then(die);
            }
            else if (discardable.Any())
            {
                // Asks for exactly one die (minimum 1, number 1); once discarded it is back in the
                // general supply and is handed to then.
                DiscardDieThenDoAction(discardable, a => then(a.SelectedDice.First()), 1, 1);
            }
        }

        /// <summary>
        /// Every hero is a decision maker; on completion the chosen dice are discarded first, and
        /// then runs with the same activation.
        /// </summary>
        public void DiscardDieThenDoAction(IEnumerable<Die> choices, Action<SelectDiceActivation> then, int minimumNumberToDiscard, int numberToDiscard)
        {
            this.GameController.Activate(new SelectDiceActivation(this.GameController, this, choices, minimumNumberToDiscard, numberToDiscard, a =>
            {
                DiscardDice(a.SelectedDice);
                then(a);
            }, this.HeroCardControllers));
        }

        public void SelectChallengeBoxAndPlaceDie(HeroCardController hero, IEnumerable<ChallengeBoxController> eligibleBoxes, Die die, int dieValue)
        {
            // With no eligible box nothing is raised and the die stays where it is.
            if (eligibleBoxes.Any())
            {
                ActivateSelectChallengeBox(eligibleBoxes, a =>
                {
                    // The value is set only after a box is chosen, right before the die moves
                    // there.
                    die.CurrentValue = dieValue;
                    MoveDie(die, a.SelectedChallengeBox, MoveDieReason.PlaceOnChallenge);
                }, SelectChallengeBoxReason.PlaceDie, hero.ToEnumerable());
            }
        }

        /// <summary>
        /// Lifted int? arithmetic: a starting value of 3 with -1 gives 2, and a null starting value
        /// gives null.
        /// </summary>
        public void AdjustChallengeBoxValue(ChallengeBoxController box, int? startingValue, int adjustment)
        {
            ((ChallengeBox)box.BaseModel).AdjustedBoxValue = startingValue + adjustment;
        }

        /// <summary>
        /// Gains the dice of the combos from startIndex on, one at a time: each from the general
        /// supply, set to the combo's value, into the gainer's pool or onto an armor box.
        /// </summary>
        public void GainDice(HeroCardController gainer, IEnumerable<DieCombo> dieCombos, int startIndex, List<Die> diceGained, bool mustCoverArmorBox, Action<GameAction>? done)
        {
            // ElementAtOrDefault returns null past the end, which ends the recursion: with two
            // combos, indices 0 and 1 gain dice and index 2 calls done with null.
            DieCombo combo = dieCombos.ElementAtOrDefault(startIndex);
            if (combo == null)
            {
                done?.Invoke(null);
                return;
            }
            // A combo with no die type gains a Heroic die.
            FindDieInGeneralSupplyAllowDiscardIfNotFound(combo.DieType ?? DieType.Heroic, die =>
            {
                die.CurrentValue = combo.DieValue;
                diceGained.Add(die);
                // Each placement starts the next combo, so dice are gained one after another even
                // when a choice between them waits for the players.
                Action<LocationController> place = location =>
                {
                    MoveDie(die, location, MoveDieReason.Generate);
                    GainDice(gainer, dieCombos, startIndex + 1, diceGained, mustCoverArmorBox, done);
                };
                // Computed after each die is found, so boxes filled by earlier combos no longer
                // count as having space.
                var armorBoxes = FindActiveChallengeBoxes(b => b.IsArmor && b.HasSpaceForMoreDice).ToList();
                if (!mustCoverArmorBox)
                {
                    place(gainer.DicePool);
                }
                else if (armorBoxes.Count == 1)
                {
                    // A single armor box with space is used without asking.
                    place(armorBoxes[0]);
                }
                else
                {
                    // Otherwise the gainer picks among the armor boxes with space.
                    ActivateSelectChallengeBox(armorBoxes, a => place(a.SelectedChallengeBox), SelectChallengeBoxReason.PlaceDie, gainer.ToEnumerable());
                }
            });
        }

        public void UseSkill(SkillController skill, IEnumerable<Die>? paymentDice, Action<GameAction>? response)
        {
            // The response is attached before DoAction so it is in place when the action is
            // carried out.
            var action = new UseSkillAction(this.GameController, this.GameController.Game, this, skill, paymentDice);
            if (response != null)
            {
                action.AddResponse(response);
            }
            this.GameController.DoAction(action);
        }

        public void HealDamage(HeroCardController hero, int amount, Action<GameAction>? response, bool poisonIsUsableHealing)
        {
            var action = new HealDamageAction(this.GameController, this.GameController.Game, this, hero, amount, poisonIsUsableHealing);
            if (response != null)
            {
                action.AddResponse(response);
            }
            this.GameController.DoAction(action);
        }

        public void PreventWounds(TakeDamageAction action, int amount)
        {
            this.GameController.DoAction(new PreventWoundsAction(this.GameController, this.GameController.Game, this, action, amount));
        }

        /// <summary>
        /// Without a heroic feat, the party's potion tokens are adjusted.
        /// </summary>
        public void AdjustPotionTokens(int adjustment, HeroicFeatController? onHeroicFeat = null)
        {
            this.GameController.DoAction(new AdjustPotionTokensAction(this.GameController, this.GameController.Game, this, adjustment, onHeroicFeat));
        }

        public void CancelAction(GameAction action)
        {
            // Only sets the flag on the action; nothing else is changed here.
            action.IsCancelled = true;
        }

        public void ResetDice(IEnumerable<Die> dice)
        {
            foreach (Die die in dice.ToList())
            {
                die.CurrentValue = null;
            }
        }

        public void SpendTime(int amount, SpendTimeReason reason)
        {
            this.GameController.DoAction(new SpendTimeAction(this.GameController, this.GameController.Game, this, amount, reason));
        }

        public void AdjustStairsTokens(int adjustment)
        {
            // Changes the stairs card count directly; unlike PlaceStairsTokens, no damage follows.
            this.GameController.Game.StairsCard.TokenCount += adjustment;
        }

        /// <summary>
        /// Each stairs token placed wounds the hero with the fewest wounds.
        /// </summary>
        public void PlaceStairsTokens(int count)
        {
            AdjustStairsTokens(count);
            // All the wounds go to one hero, the one with the fewest wounds now; OrderBy is
            // stable, so on a tie the first hero in game order takes them. With wounds 2 and 1 and
            // a count of 3, the second hero takes 3.
            TakeDamage(this.HeroCardControllers.OrderBy(h => h.Wounds).First(), count, TakeDamageReason.StairsTokens);
        }

        /// <summary>
        /// Damage to the party: a pair splits it, the less wounded hero taking the odd wound,
        /// unless an effect lets them choose who takes it all.
        /// </summary>
        public void DealDamage(int amount)
        {
            // In solo play the one hero takes everything.
            if (this.NumberOfHeroes == 1)
            {
                TakeDamage(this.OnePlayerHero, amount, TakeDamageReason.Consequences);
            }
            else if (this.GameController.ShouldSplitDamageEqually())
            {
                // Only the first two heroes in wound order take damage here.
                var heroes = this.HeroCardControllers.OrderBy(h => h.Wounds).ToList();
                // amount - amount / 2 rounds up for the less wounded hero: 5 damage gives 3 to
                // them and 2 to the other, and 1 damage gives 1 and 0, with the 0 skipped by
                // TakeDamage.
                TakeDamage(heroes[0], amount - amount / 2, TakeDamageReason.Consequences);
                TakeDamage(heroes[1], amount / 2, TakeDamageReason.Consequences);
            }
            else
            {
                // The chosen hero takes the whole amount.
                ActivateSelectCard(this.HeroCardControllersAsCardControllers, SelectCardsReason.HeroToTakeDamage, a => TakeDamage(a.SelectedCard.ToHero(), amount, TakeDamageReason.Consequences));
            }
        }

        public void TakeDamage(HeroCardController hero, int amount, TakeDamageReason reason)
        {
            // A zero or negative amount raises no action.
            if (amount > 0)
            {
                this.GameController.DoAction(new TakeDamageAction(this.GameController, this.GameController.Game, this, hero, amount, reason));
            }
        }

        public void MovePoisonTokens(LocationController? from, LocationController? to, int amount, MovePoisonTokensReason reason)
        {
            this.GameController.DoAction(new MovePoisonTokensAction(this.GameController, this.GameController.Game, this, from, to, amount, reason));
        }

        public void IncreaseDungeonFloor()
        {
            this.GameController.DoAction(new IncreaseDungeonFloorAction(this.GameController, this.GameController.Game, this));
        }

        public void RevealDungeonBoss()
        {
            this.GameController.DoAction(new RevealDungeonBossAction(this.GameController, this.GameController.Game, this));
        }

        public void Explore()
        {
            this.GameController.DoAction(new ExploreAction(this.GameController, this.GameController.Game, this));
        }

        public void GameOver(EndingResult result)
        {
            this.GameController.DoAction(new GameOverAction(this.GameController, this.GameController.Game, this, result));
        }

        public void SetNextState(StateType stateType)
        {
            // Only records the state to move to next; no action is raised here.
            this.GameController.NextStateType = stateType;
        }

        public bool MustResistPoison() => this.IsForestOfShadowsMode && this.HeroCardControllers.Any(h => h.NumberOfPoisonTokens > 0);

        /// <summary>
        /// A poisoned hero resists when the roll is higher than their poison tokens; otherwise
        /// they take a wound. Either way one poison token is removed. A roll from a saved game
        /// was already applied.
        /// </summary>
        public void ResistPoison(int rolledValue, bool fromSavedGame)
        {
            if (fromSavedGame)
            {
                return;
            }
            // The poisoned heroes are listed before any token moves, so each hero is checked once
            // against their count at the start.
            foreach (HeroCardController hero in this.HeroCardControllers.Where(h => h.NumberOfPoisonTokens > 0).ToList())
            {
                // With 2 poison tokens, a roll of 3 resists and a roll of 2 deals 1 wound.
                bool wasSuccessful = rolledValue > hero.NumberOfPoisonTokens;
                if (!wasSuccessful)
                {
                    TakeDamage(hero, 1, TakeDamageReason.Poison);
                }
                // Any answer but false, null included, removes the token; whether the roll
                // succeeded is passed along with the question.
                if (this.GameController.AskIfPoisonTokenIsRemovedWhenResistingPoison(wasSuccessful) != false)
                {
                    // A null destination takes the token off the hero without placing it in
                    // another location.
                    MovePoisonTokens(hero.Tokens, null, 1, MovePoisonTokensReason.RemoveFromHero);
                }
            }
        }
        #endregion ACTIONS

        #region ACTIVATIONS
        public void ActivateRollDice(IEnumerable<Die> dice, RollDiceReason reason, IEnumerable<HeroCardController> decisionMakers, Action<Activation>? response = null, bool fromSavedGame = false)
        {
            this.GameController.Activate(new RollDiceActivation(this.GameController, this, dice, reason, decisionMakers, response));
        }

        public void ActivateRollDice(IEnumerable<Die> dice, RollDiceReason reason, HeroCardController decisionMaker)
        {
            ActivateRollDice(dice, reason, decisionMaker.ToEnumerable());
        }

        public void ActivateSelectCard(IEnumerable<CardController> choices, SelectCardsReason reason, Action<SelectCardActivation> response, bool allowCancel = false)
        {
            // Every hero is a decision maker for the card selection.
            this.GameController.Activate(new SelectCardActivation(this.GameController, this, choices, reason, response, allowCancel, this.HeroCardControllers));
        }

        public void ActivateSelectEffect(EffectController source, IEnumerable<EffectChoice> choices, IEnumerable<HeroCardController> decisionMakers)
        {
            this.GameController.Activate(new SelectEffectActivation(this.GameController, source, choices, decisionMakers));
        }

        public void ActivateSelectChallengeBox(
            IEnumerable<ChallengeBoxController> choices,
            Action<SelectChallengeBoxActivation> response,
            SelectChallengeBoxReason reason,
            IEnumerable<HeroCardController> decisionMakers)
        {
            this.GameController.Activate(new SelectChallengeBoxActivation(this.GameController, this, choices, response, reason, decisionMakers));
        }

        /// <summary>
        /// The skill whose effect asks (Hex) is not offered itself. With no skill to choose, the
        /// response gets no skill at once.
        /// </summary>
        public void ActivateSelectSkill(IEnumerable<SkillController> choices, SelectSkillReason reason, Action<SelectSkillActivation> response, IEnumerable<HeroCardController> decisionMakers)
        {
            // Drops each skill whose effect controller is the caller, so an effect cannot pick its
            // own skill.
            choices = choices.Where(s => s.EffectController != this).ToList();
            var activation = new SelectSkillActivation(this.GameController, this, choices, reason, response, decisionMakers);
            if (choices.Any())
            {
                this.GameController.Activate(activation);
            }
            else
            {
                // Complete runs the response at once without the activation being added, so the
                // response must handle having no skill selected.
                activation.Complete();
            }
        }

        /// <summary>
        /// Offers the heroes' skills that can be used now, in a fight only those made for its
        /// kind; with specialOnly, only those offered outside dice placing.
        /// </summary>
        public void ActivateSkills(bool specialOnly)
        {
            // All the heroes' skills are listed first; each one that passes the checks gets its
            // own SkillActivation.
            foreach (SkillController skill in this.HeroCardControllers.SelectMany(h => h.SkillControllers).ToList())
            {
                // In order: the skill is not passive; with specialOnly it must be in
                // SpecialSkillActivationList; a boss-only skill needs a boss challenge; its effect
                // must be able to act now; and during a challenge the skill must list Boss for a
                // boss, else the current encounter card's type. Outside a challenge the type check
                // is skipped.
                if (!skill.Skill.IsPassive && (!specialOnly || this.GameController.SpecialSkillActivationList.Contains(skill.EffectController))
                    && (!skill.IsUsableInBossFightOnly || IsCurrentChallengeBoss()) && skill.EffectController.CanBeActivatedNow()
                    && (this.CurrentChallengeController == null || skill.EncounterTypes.Contains(IsCurrentChallengeBoss() ? EncounterType.Boss : this.CurrentEncounterCardController.EncounterType)))
                {
                    this.GameController.Activate(new SkillActivation(this.GameController, skill));
                }
            }
        }

        public void Deactivate(Activation activation)
        {
            this.GameController.RemoveActivation(activation);
        }

        /// <summary>
        /// Withdraws the waiting activations, and the persistent ones too when asked.
        /// </summary>
        public void DeactivateAll(bool includingPersistent)
        {
            // FindActivations returns a list copy, so removing each activation does not disturb
            // the loop.
            foreach (Activation activation in FindActivations<Activation>(a => includingPersistent || !a.IsPersistent))
            {
                Deactivate(activation);
            }
        }
        #endregion ACTIVATIONS
    }
}
