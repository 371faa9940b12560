/*
 * Builds a controller for every model object and keys them by model, so any model maps back to its
 * controller. Play runs through Continue, which steps from state to state until an awaited
 * activation is pending. A player's answer comes in through Proceed, which completes the
 * activation, refreshes which activations are enabled and calls Continue again. Each action passes
 * through DoAction, where watching effects may cancel it or react to it. Rules questions go to the
 * effects in the ask lists, and the in-play effects answer in priority order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Runs one game: holds a controller for every model object, performs actions, keeps the
    /// activations the players must answer, and moves the game from state to state.
    /// </summary>
    public class GameController : BaseController
    {
        /// <summary>
        /// Keyed by model object. A second controller for the same model replaces the first.
        /// </summary>
        private Dictionary<BaseModel, BaseController> _controllers = new Dictionary<BaseModel, BaseController>();
        /// <summary>
        /// Activations waiting on the players, in the order they were added. Continue stops while
        /// any of them is awaited.
        /// </summary>
        private List<Activation> _activations = new List<Activation>();
        /// <summary>
        /// Effects registered per question type through AddToAskList. Only those in play are asked.
        /// </summary>
        private Dictionary<AskType, List<EffectController>> _askLists = new Dictionary<AskType, List<EffectController>>();

        /// <summary>
        /// The root controller has no parent to pass in, so it passes null and then points its
        /// GameController at itself.
        /// </summary>
        public GameController(Game game) : base(null)
        {
            this.GameController = this;
            this.Game = game;
            // Seeded from the game, so the same seed gives the same random sequence as long as the
            // calls come in the same order.
            this.Random = new Random(game.Seed);

            foreach (Location location in game.Locations)
            {
                Add(new LocationController(this, location));
            }
            foreach (Potion potion in game.Potions)
            {
                Add(new PotionController(this, potion));
            }
            foreach (HeroCard hero in game.HeroCards)
            {
                Add(new HeroCardController(this, hero));
            }
            // Each encounter controller also registers its skill and challenge controllers while
            // it is built, so after this loop those models resolve through FindController too.
            foreach (EncounterCard encounter in game.EncounterCards)
            {
                Add(new EncounterCardController(this, encounter));
            }
            foreach (Level level in game.Levels)
            {
                Add(new LevelController(this, level));
            }
            Add(new DungeonCardController(this, game.DungeonCard));
            Add(new StairsCardController(this, game.StairsCard));

            // GetState uses First, so construction throws if the game model lacks a State of any
            // of these types.
            Add(new DefaultStateController(this, GetState(StateType.Default)));
            Add(new ChooseDungeonOptionStateController(this, GetState(StateType.ChooseDungeonOption)));
            Add(new ExploreStateController(this, GetState(StateType.Explore)));
            Add(new ResistPoisonStateController(this, GetState(StateType.ResistPoison)));
            Add(new EndOfTurnStateController(this, GetState(StateType.EndOfTurn)));
            Add(new BeforeEncounterStateController(this, GetState(StateType.BeforeEncounter)));
            Add(new StartOfEncounterStateController(this, GetState(StateType.StartOfEncounter)));
            Add(new GatherDiceStateController(this, GetState(StateType.GatherDice)));
            Add(new UseSkillsPlaceDiceStateController(this, GetState(StateType.UseSkillsPlaceDice)));
            Add(new SufferConsequencesStateController(this, GetState(StateType.SufferConsequences)));
            Add(new ConfirmNextThreatStateController(this, GetState(StateType.ConfirmNextThreat)));
            Add(new LootStateController(this, GetState(StateType.Loot)));
            Add(new EndOfEncounterStateController(this, GetState(StateType.EndOfEncounter)));
            Add(new EndOfRoundStateController(this, GetState(StateType.EndOfRound)));
            Add(new TriggerNaturalProwessStateController(this, GetState(StateType.TriggerNaturalProwess)));
        }

        public event Action<Activation>? ActivationAdded;
        public event Action<Activation>? ActivationRemoved;
        /// <summary>
        /// Raised only by UpdateActivations when an activation's enabled flag flips. Activate and
        /// RemoveActivation raise their own events instead.
        /// </summary>
        public event Action<Activation>? ActivationChanged;
        public event Action<GameAction>? ActionPerforming;
        public event Action<GameAction>? ActionPerformed;

        public Game Game { get; private set; }
        public override BaseModel BaseModel => this.Game;
        public Random Random { get; private set; }
        public IEnumerable<Activation> Activations => this._activations;
        public IEnumerable<EffectController> EffectControllers => this._controllers.Values.OfType<EffectController>();
        /// <summary>
        /// Each read builds a fresh array. A potion with no registered controller gives a null
        /// entry.
        /// </summary>
        public IEnumerable<PotionController> ActivePotionControllers => this.Game.ActivePotions.Select(p => (PotionController)FindController(p)).ToArray();
        public IEnumerable<PotionController> InitialPotionControllers => this.Game.InitialPotions.Select(p => (PotionController)FindController(p)).ToArray();

        /// <summary>
        /// The effects told of every action before and after it is performed.
        /// </summary>
        public List<EffectController> Watchers { get; } = new List<EffectController>();
        public List<EffectController> SpecialSkillActivationList { get; } = new List<EffectController>();

        /// <summary>
        /// The state to go to instead of the current state's next one, set by SetNextState.
        /// </summary>
        public StateType? NextStateType { get; set; }

        /// <summary>
        /// Uses the indexer rather than Dictionary.Add, so re-adding a model replaces its
        /// controller instead of throwing. Returning the argument lets callers keep the typed
        /// reference, as EncounterCardController does.
        /// </summary>
        public T Add<T>(T controller) where T : BaseController
        {
            this._controllers[controller.BaseModel] = controller;
            return controller;
        }

        /// <summary>
        /// A null model is checked first because Dictionary.TryGetValue throws on a null key. Both
        /// a null model and an unregistered one give null.
        /// </summary>
        public BaseController FindController(BaseModel model) => model != null && this._controllers.TryGetValue(model, out BaseController controller) ? controller : null;

        private State GetState(StateType stateType) => this.Game.States.First(s => s.StateType == stateType);

        /// <summary>
        /// The effects in play may change or cancel the action first, and react to it after.
        /// </summary>
        public void DoAction(GameAction action)
        {
            // Every watcher's BeforeAction runs even after an earlier one has cancelled. Ascending
            // EffectPriority means lower numbers go first.
            WatchersInPlay().ForEach(w => w.BeforeAction(action));
            if (action.IsCancelled)
            {
                // A cancelled action raises no events, is not performed, and its responses do not
                // run.
                return;
            }
            this.ActionPerforming?.Invoke(action);
            action.Perform();
            this.ActionPerformed?.Invoke(action);
            if (action is RollDiceAction roll && roll.Source is EffectController effect)
            {
                // The effect that caused a roll hears about it before the watchers' AfterAction
                // hooks run.
                effect.AfterRollDiceAction(roll);
            }
            WatchersInPlay().ForEach(w => w.AfterAction(action));
            // Responses are detached before they run. A response added while they are running goes
            // on a fresh list and does not run in this call.
            action.RunResponses();
        }

        /// <summary>
        /// Filtered and copied to a list, so a hook that changes Watchers does not disturb the
        /// iteration in progress.
        /// </summary>
        private List<EffectController> WatchersInPlay() => this.Watchers.Where(w => w.IsInPlay).OrderBy(w => w.EffectPriority).ToList();

        /// <summary>
        /// Rolls the flow's dice for whoever asked, once a flow; a die that already shows a value
        /// is rolled again only if rerolls are allowed.
        /// </summary>
        public void RollDice(FlowInfo flowInfo)
        {
            if (flowInfo.HasRolled)
            {
                return;
            }
            flowInfo.HasRolled = true;
            // Only an explicit false stops rerolling. Null, meaning no effect has an opinion,
            // counts as allowed.
            bool canReroll = AskIfDiceCanBeRerolled() != false;
            // For example, with rerolls barred, dice showing 3 and no value give a roll of only
            // the die with no value. The source falls back to this controller when the flow has no
            // source or its model has no controller.
            DoAction(new RollDiceAction(this, this.Game, FindController(flowInfo.Source) ?? this, flowInfo.Dice.Where(d => canReroll || !d.HasCurrentValue)));
        }

        /// <summary>
        /// Shuffles the dungeon deck and starts the first turn.
        /// </summary>
        public void StartGame()
        {
            ShuffleCards(this.Deck);
            // Copied first, because an effect that registers a controller during StartGame would
            // otherwise change the dictionary while it is being enumerated.
            foreach (EffectController effect in this.EffectControllers.ToList())
            {
                effect.StartGame();
            }
            SetNextState(StateType.ChooseDungeonOption);
            // With the next state set, Continue runs the states from choosing a dungeon option
            // until the players must answer something.
            Continue();
        }

        public IEnumerable<SkillController> SkillControllers => this._controllers.Values.OfType<SkillController>().ToList();
        /// <summary>
        /// Null unless the current challenge is a peril.
        /// </summary>
        public PerilOptionController? CurrentPerilOptionController => (this.CurrentChallengeController as PerilController)?.CurrentPerilOptionController;
        public EndingResult? GameOverEndingResult => this.Game.GameOverEndingResult;
        public int CurrentLevelNumber => this.Game.CurrentLevelNumber;
        public IEnumerable<EncounterCardController> EncounterCardControllers => this.Game.EncounterCards.Select(e => FindCardController(e).ToEncounter()).ToList();
        /// <summary>
        /// Lazy, so each enumeration reads the heroes' pools as they stand then.
        /// </summary>
        public IEnumerable<Die> DiceInDicePools => this.HeroCardControllers.SelectMany(h => h.DicePool.Dice);
        /// <summary>
        /// A die with no owner card gives null.
        /// </summary>
        public HeroCardController FindDieOwner(Die die) => die.OwnerHeroCard == null ? null : FindHeroCardController(die.OwnerHeroCard);
        public bool IsPotionIdentified(string potionIdentifier) => this.Game.ActivePotions.Any(p => p.Identifier == potionIdentifier);
        /// <summary>
        /// Compared against the maximum of the level that is current now.
        /// </summary>
        public bool HasMaximumNumberOfSkills(HeroCardController hero) => hero.NumberOfGainedSkills >= this.CurrentLevelController.MaximumNumberOfSkills;

        /// <summary>
        /// A rolled die from a pool fits a box with room of its type, any type for a heroic
        /// die; a box that takes one die needs a die of at least its value.
        /// </summary>
        public bool CanDieBePlacedInChallengeBox(Die die, ChallengeBoxController box)
        {
            // For example, a one-die box of value 4 rejects a die showing 3. A box holding two or
            // more dice accepts it, because its value is not checked per die. A heroic die skips
            // the type match, and a box with no die type takes any type.
            return die.HasCurrentValue && die.OwnerLocation.LocationType == LocationType.DicePool && box.HasSpaceForMoreDice
                && (box.DieType == null || die.DieType == box.DieType || die.IsHeroic())
                && (box.DiceCapacity > 1 || die.CurrentValue >= box.BoxValue);
        }

        public void PlaceDie(Die die, ChallengeBoxController box)
        {
            MoveDie(die, box, MoveDieReason.PlaceOnChallenge);
        }

        public void ConvertDiceToHeroicDie(Die first, Die second)
        {
            // The owner is taken from the first die only. The checks below then require both dice
            // in that hero's pool.
            HeroCardController hero = FindDieOwner(first);
            Die heroicDie = this.GeneralSupply.FindDieAtLocation(d => d.IsHeroic());
            // If the general supply holds no heroic die, or any check fails, nothing changes.
            if (heroicDie != null
                && hero != null
                && hero.DicePool.HasDie(first)
                && hero.DicePool.HasDie(second)
                && first.DieType == second.DieType
                && !first.IsHeroic()
                && first.HasCurrentValue
                && second.HasCurrentValue)
            {
                // The heroic die takes the lower value, so dice showing 5 and 2 give a heroic die
                // of 2. The value is read before both dice are discarded.
                int value = Math.Min(first.CurrentValue.Value, second.CurrentValue.Value);
                DiscardDice(new[] { first, second });
                MoveDie(heroicDie, hero.DicePool, MoveDieReason.Generate);
                heroicDie.CurrentValue = value;
            }
        }

        public bool DoesHeroHaveSkill(HeroCardController hero, string skillIdentifier) => hero.SkillControllers.Any(s => s.Identifier == skillIdentifier);

        /// <summary>
        /// A hero can never use a skill paid with a type of die they never gather.
        /// </summary>
        public bool CanHeroEverUseSkill(HeroCardController hero, SkillController skill, ref EffectController? blockingEffect)
            => skill.IsFree || hero.DiceToGather.GetValueOrDefault(skill.CostDieType.Value) > 0;
        public int GetTotalAmountOfDamageTakenByHeroesDuringBossFight() => this.Game.DamageTakenDuringBossFight;
        public bool HasEnteredRoomThisGame(Func<EncounterCardController, bool> criteria) => this.Game.RoomsEntered.Select(r => FindCardController(r).ToEncounter()).Any(criteria);
        /// <summary>
        /// False when no room has been entered, even though no box was left uncovered.
        /// </summary>
        public bool HaveAllEncounterChallengeBoxesBeenFullyCoveredThisGame() => this.Game.RoomsEntered.Any() && !this.Game.HasLeftAnEncounterBoxUncovered;
        /// <summary>
        /// Matches each entry's Challenge against the current challenge object.
        /// </summary>
        public IEnumerable<InitialDieRollJournalEntry> GetInitialRollsForCurrentChallenge() => this.Journal.Entries
            .OfType<InitialDieRollJournalEntry>()
            .Where(e => e.Challenge == this.Game.CurrentChallenge)
            .ToList();

        public ConsequencesPreview GetCurrentConsequences(bool includeEffects)
        {
            // Only boxes not fully covered add to the consequences. Poison counts only in Forest
            // of Shadows mode and is 0 otherwise.
            var boxes = this.ActiveChallengeBoxesForCurrentChallenge.Where(b => !b.IsFullyCovered).ToList();
            int wounds = boxes.Sum(b => b.Wounds), time = boxes.Sum(b => b.Time), poison = this.IsForestOfShadowsMode ? boxes.Sum(b => b.Poison) : 0;
            var entries = new List<ConsequencesAdjustmentEntry>();
            // Union drops duplicates, so an effect registered for both asks is visited once and
            // asked both questions.
            foreach (EffectController effect in includeEffects ? Ask(AskType.AmountOfDamageAdjustments).Union(Ask(AskType.AmountOfTimeAdjustments)) : Enumerable.Empty<EffectController>())
            {
                bool isAssumption = false;
                // Each effect is given the unadjusted totals, so the entries do not build on one
                // another.
                int? woundsAdjustment = effect.AskForAmountOfDamageAdjustments(wounds, time, poison, wounds, time, poison, ref isAssumption);
                int? timeAdjustment = effect.AskForAmountOfTimeAdjustments(wounds, time, poison, wounds, time, poison, ref isAssumption);
                if (woundsAdjustment != null || timeAdjustment != null)
                {
                    // An entry is recorded when either adjustment is non-null; a missing one is
                    // stored as 0.
                    entries.Add(new ConsequencesAdjustmentEntry(effect, woundsAdjustment ?? 0, timeAdjustment ?? 0, 0, 0));
                }
            }
            // Skulls are summed from the uncovered boxes but never adjusted by effects.
            return new ConsequencesPreview(wounds, time, boxes.Sum(b => b.Skulls), poison, entries);
        }

        /// <summary>
        /// Only with exactly two heroes. As with rerolls, a null answer counts as yes.
        /// </summary>
        public bool ShouldSplitDamageEqually() => this.NumberOfHeroes == 2 && AskIfHeroesMustSplitDamageEqually() != false;

        /// <summary>
        /// TurnNumber advances at the end of each turn and each boss round, so this matches the
        /// current one. The result is lazy and re-filters the journal each time it is enumerated.
        /// </summary>
        public IEnumerable<T> FindJournalEntriesThisTurnOrRound<T>(Func<T, bool> criteria) where T : JournalEntry => this.Journal.Entries
            .OfType<T>()
            .Where(e => e.TurnNumber == this.Game.TurnNumber)
            .Where(criteria);

        #region ASKS
        /// <summary>
        /// Nothing prevents duplicates, so an effect added twice is asked twice.
        /// </summary>
        public void AddToAskList(AskType askType, EffectController effect)
        {
            if (!this._askLists.ContainsKey(askType))
            {
                this._askLists[askType] = new List<EffectController>();
            }
            this._askLists[askType].Add(effect);
        }

        /// <summary>
        /// The effects in play that answer the ask, in priority order.
        /// </summary>
        private IEnumerable<EffectController> Ask(AskType askType) => this._askLists.TryGetValue(askType, out var effects)
            ? effects.Where(e => e.IsInPlay).OrderBy(e => e.EffectPriority).ToList()
            : Enumerable.Empty<EffectController>();

        /// <summary>
        /// The first answer with an opinion; null when no effect has one.
        /// </summary>
        private T? First<T>(AskType askType, Func<EffectController, T?> ask) where T : struct => Ask(askType).Select(ask).FirstOrDefault(a => a.HasValue);

        /// <summary>
        /// The sum of the answers that adjust; null when no effect adjusts.
        /// </summary>
        private int? Sum(IEnumerable<int?> answers) => answers.Where(a => a.HasValue).Aggregate((int?)null, (sum, a) => (sum ?? 0) + a);

        /// <summary>
        /// Adjustments add up. For example, answers of null, +1 and -2 give -1, and if every answer
        /// is null the result is null. The asks below take the first non-null answer instead.
        /// </summary>
        public int? AskForChallengeBoxValueAdjustments(ChallengeBoxController box) => Sum(Ask(AskType.ChallengeBoxValueIsAdjusted).Select(e => e.AskForChallengeBoxValueAdjustments(box)));
        public int? AskForChallengeBoxDiceCapacity(ChallengeBoxController box) => First(AskType.ChallengeBoxDiceCapacity, e => e.AskForChallengeBoxDiceCapacity(box));
        public bool? AskIfChallengeBoxIsArmor(ChallengeBoxController box) => First(AskType.ChallengeBoxIsArmor, e => e.AskIfChallengeBoxIsArmor(box));
        public bool? AskIfDiceCanBeRerolled() => First(AskType.DiceCanBeRerolled, e => e.AskIfDiceCanBeRerolled());
        public bool? AskIfHeroesMustSplitDamageEqually() => First(AskType.HeroesMustSplitDamageEqually, e => e.AskIfHeroesMustSplitDamageEqually());
        public bool? AskIfPoisonTokenIsRemovedWhenResistingPoison(bool wasSuccessful)
            => First(AskType.PoisonTokenIsRemovedWhenResistingPoison, e => e.AskIfPoisonTokenIsRemovedWhenResistingPoison(wasSuccessful));

        #endregion ASKS

        /// <summary>
        /// The enabled flag is set before listeners hear of the new activation.
        /// </summary>
        public void Activate(Activation activation)
        {
            this._activations.Add(activation);
            activation.SetEnabled(activation.CanBeEnabledNow());
            this.ActivationAdded?.Invoke(activation);
        }

        /// <summary>
        /// Removing an activation that is not listed does nothing and raises no event.
        /// </summary>
        public void RemoveActivation(Activation activation)
        {
            if (this._activations.Remove(activation))
            {
                this.ActivationRemoved?.Invoke(activation);
            }
        }

        /// <summary>
        /// The game waits for the answer to a non-persistent activation or a continue.
        /// </summary>
        private static bool IsAwaited(Activation activation) => !activation.IsPersistent || activation is ContinueActivation;

        /// <summary>
        /// Runs the answer to an activation, then lets the game go on. A persistent activation
        /// that is not awaited stays to be used again.
        /// </summary>
        public void Proceed(Activation activation)
        {
            // A disabled activation is ignored, and Continue is not called.
            if (!activation.IsEnabled)
            {
                return;
            }
            if (IsAwaited(activation))
            {
                // Removed before Complete, so an activation that the answer adds again stays
                // listed.
                RemoveActivation(activation);
            }
            activation.Complete();
            // The answer may have changed the game, so every activation's enabled flag is checked
            // again before play goes on.
            UpdateActivations();
            Continue();
        }

        /// <summary>
        /// Enables and disables the activations as the game now stands, and tells the view.
        /// </summary>
        public void UpdateActivations()
        {
            foreach (Activation activation in this._activations.ToList())
            {
                bool enabled = activation.CanBeEnabledNow();
                if (enabled != activation.IsEnabled)
                {
                    activation.SetEnabled(enabled);
                    this.ActivationChanged?.Invoke(activation);
                }
            }
        }

        /// <summary>
        /// Moves from state to state until the players must decide something (an awaited
        /// activation is left), there is no next state, or the game is over.
        /// </summary>
        public void Continue()
        {
            // Checked before each step, so an awaited activation added by RunState stops the loop
            // on the next pass.
            while (!this.IsGameOver && !this._activations.Any(IsAwaited))
            {
                StateController? current = this.CurrentStateController;
                // A state set through NextStateType is used once and cleared. Otherwise the
                // current state picks its successor; with no current state there is none.
                StateController? next = this.NextStateType.HasValue ? FindStateController(this.NextStateType.Value) : current?.GetNextStateController();
                this.NextStateType = null;
                if (next == null)
                {
                    // With no next state the game stays in the current one.
                    return;
                }
                // The old state is left before the change action, and the new one runs after it,
                // so watchers see the change between the two.
                current?.LeaveState();
                DoAction(new ChangeStateAction(this, this.Game, this, current, next));
                next.RunState(false);
            }
        }
    }
}
