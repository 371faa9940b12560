using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Base of the controllers that carry out an effect. An effect answers the game's asks and
    /// watches its actions only while it is in play: its card, floor or boss is in play, its skill
    /// belongs to a hero, or its potion is active.
    /// </summary>
    public abstract class EffectController : BaseController
    {
        public EffectController(GameController gameController, Effect effect) : this(gameController, effect, null)
        {
        }

        public EffectController(GameController gameController, Effect effect, IEnumerable<Condition>? conditions) : base(gameController)
        {
            this.Effect = effect;
            this.Conditions = conditions;
            // An effect that waits for a condition watches the actions that can meet it.
            if (conditions != null && conditions.Any())
            {
                StartWatchingActions();
            }
        }

        /// <summary>
        /// Creates the controller that the effect's Controller names, with the effect's values as
        /// its constructor arguments, and the controller of its child effect.
        /// </summary>
        public static EffectController? Create(GameController gameController, Effect? effect, BaseController owner)
        {
            if (effect == null)
            {
                return null;
            }
            Type type = typeof(EffectController).Assembly.GetType(typeof(EffectController).Namespace + "." + effect.Controller + "Controller");
            var constructor = type.GetConstructors().First();
            object[] arguments = constructor.GetParameters().Select(p => p.Position == 0 ? gameController : p.Position == 1 ? effect
                : effect.Parameters != null && effect.Parameters.TryGetValue(p.Name, out JsonElement value) ? value.Deserialize(p.ParameterType, Content.Options)
                : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            var controller = gameController.Add((EffectController)constructor.Invoke(arguments));
            controller.OwnerController = owner;
            controller.ChildEffectController = Create(gameController, effect.ChildEffect, owner);
            return controller;
        }

        public Effect Effect { get; private set; }
        public override BaseModel BaseModel => this.Effect;
        public string Identifier => this.Effect.Identifier;
        public string Title => this.Effect.Title;
        public virtual string ShortBody => this.Effect.ShortBody;
        public virtual string ToOutputString() => this.Effect.Body;

        #region OWNER
        /// <summary>
        /// The card, floor, boss, skill or potion that carries the effect.
        /// </summary>
        public BaseController OwnerController { get; private set; }
        public SkillController OwnerSkillController => this.OwnerController as SkillController;
        public PotionController? OwnerPotionController => this.OwnerController as PotionController;
        public BossController? OwnerBossController => this.OwnerController as BossController;
        public HeroCardController? OwnerHeroCardController => this.OwnerController as HeroCardController ?? this.OwnerSkillController?.OwnerHeroCardController;
        public IEnumerable<HeroCardController> DecisionMakers => this.OwnerHeroCardController?.ToEnumerable() ?? this.HeroCardControllers;

        public bool IsInPlay => this.OwnerController switch
        {
            SkillController skill => skill.OwnerHeroCardController != null,
            PotionController potion => this.GameController.ActivePotionControllers.Contains(potion),
            ChallengeController challenge => challenge == this.CurrentChallengeController,
            DungeonFloorController floor => floor.FloorNumber <= this.CurrentDungeonFloorNumber,
            _ => true
        };
        #endregion OWNER

        #region HOOKS
        /// <summary>
        /// The effect's main action.
        /// </summary>
        public virtual void DoEffect()
        {
        }

        public virtual void DoEffect(int choiceIndex)
        {
        }

        /// <summary>
        /// Carries out a roll that this effect asked for.
        /// </summary>
        public virtual void DoEffect(FlowInfo flowInfo)
        {
            this.GameController.RollDice(flowInfo);
        }

        public virtual void BeforeAction(GameAction action)
        {
        }

        public virtual void AfterAction(GameAction action)
        {
        }

        public virtual void AfterRollDiceAction(RollDiceAction action)
        {
        }

        public virtual void StartGame()
        {
        }

        public virtual bool CanBeActivatedNow() => true;
        public virtual bool CanBeEnabledNow() => true;
        public virtual bool IsEffectLimitedByPeril() => false;
        public virtual HeroCardController? AutomaticBeneficiaryHero => null;
        public virtual bool DoChildEffectImmediatelyAfterActivations => true;
        public virtual EffectPriority EffectPriority => EffectPriority.Normal;
        #endregion HOOKS

        #region ASKS
        public virtual int? AskForChallengeBoxValueAdjustments(ChallengeBoxController box) => null;
        public virtual int? AskForChallengeBoxDiceCapacity(ChallengeBoxController box) => null;
        public virtual bool? AskIfChallengeBoxIsArmor(ChallengeBoxController box) => null;
        public virtual bool? AskIfDieValuesCanBeIncreased() => null;
        public virtual bool? AskIfDiceCanBeRerolled() => null;
        public virtual bool? AskIfHeroesMustSplitDamageEqually() => null;
        public virtual bool? AskIfPoisonTokenIsRemovedWhenResistingPoison(bool wasSuccessful) => null;
        public virtual int? AskForAmountOfDamageHealed() => null;
        public virtual int? AskForAmountOfDamageAdjustments(
            int amountOfIncomingDamage, int amountOfIncomingTime, int amountOfIncomingPoison,
            int originalIncomingDamage, int originalIncomingTime, int originalIncomingPoison,
            ref bool isAssumption) => null;
        public virtual int? AskForAmountOfTimeAdjustments(
            int amountOfIncomingDamage, int amountOfIncomingTime, int amountOfIncomingPoison,
            int originalIncomingDamage, int originalIncomingTime, int originalIncomingPoison,
            ref bool isAssumption) => null;

        public void AddToAskList(AskType askType) => this.GameController.AddToAskList(askType, this);
        public void StartWatchingActions() => this.GameController.Watchers.Add(this);
        public void StopWatchingActions() => this.GameController.Watchers.Remove(this);

        /// <summary>
        /// Offers the skill whenever it can be activated, not only while dice are placed.
        /// </summary>
        public void AddToSpecialSkillActivationList() => this.GameController.SpecialSkillActivationList.Add(this);
        #endregion ASKS

        #region PROPERTIES
        // Each kind of value has its own keys, so a bool and dice may share a name.
        public bool? GetPropertyBool(string key, bool? defaultValue = null) => this.Effect.Properties.TryGetValue("Bool." + key, out object value) ? (bool)value : defaultValue ?? false;
        public void SetPropertyBool(string key, bool value) => this.Effect.Properties["Bool." + key] = value;
        public IEnumerable<Die>? GetPropertyDice(string key) => this.Effect.Properties.TryGetValue("Dice." + key, out object value) ? (IEnumerable<Die>)value : null;
        public void SetPropertyDice(string key, IEnumerable<Die>? dice) => this.Effect.Properties["Dice." + key] = dice?.ToList();

        /// <summary>
        /// Null when no box was stored or the stored box is no longer active.
        /// </summary>
        public ChallengeBoxController GetPropertyActiveChallengeBoxController(string key)
            => this.ActiveChallengeBoxesForCurrentChallenge.FirstOrDefault(box => this.Effect.Properties.TryGetValue("Box." + key, out object value)
                && box.BaseModel == value);
        public void SetPropertyChallengeBoxController(string key, ChallengeBoxController value) => this.Effect.Properties["Box." + key] = value?.BaseModel;
        #endregion PROPERTIES

        #region CONDITIONS AND CHILD EFFECTS
        public IEnumerable<Condition>? Conditions { get; private set; }

        /// <summary>
        /// An effect without conditions is always ready; one with conditions waits for an action
        /// that meets them.
        /// </summary>
        public bool IsConditionMet() => this.Conditions == null || !this.Conditions.Any();

        public bool DoesGameActionMeetCondition(GameAction action, ActionTiming timing, out int? dynamicValue)
        {
            dynamicValue = null;
            return timing == ActionTiming.After && this.Conditions != null && this.Conditions.Any(c => c.ConditionType == ConditionType.UsePotion && action is UsePotionAction);
        }

        public EffectController? ChildEffectController { get; private set; }
        public ChildEffectPolicy ChildEffectPolicy => this.Effect.ChildEffectPolicy;

        public void DoChildEffect()
        {
            this.ChildEffectController?.DoEffect();
        }

        /// <summary>
        /// Runs the child after the parent, unless only one of them happens (ParentOrChild) or
        /// the child waits for the parent's activations.
        /// </summary>
        public void DoChildEffectIfApplicable()
        {
            if (this.ChildEffectPolicy != ChildEffectPolicy.ParentOrChild && this.DoChildEffectImmediatelyAfterActivations)
            {
                DoChildEffect();
            }
        }
        #endregion CONDITIONS AND CHILD EFFECTS

        #region BENEFICIARY AND DICE
        public Beneficiary Beneficiary { get; set; }
        public HeroCardController? BeneficiaryHero => this.Beneficiary == Beneficiary.Self ? this.OwnerHeroCardController
            : this.Beneficiary == Beneficiary.Partner ? FindPartner(this.OwnerHeroCardController)
            : null;

        /// <summary>
        /// The dice paid to use the effect's skill.
        /// </summary>
        public IEnumerable<DieCombo> PaymentDice { get; set; } = Enumerable.Empty<DieCombo>();

        /// <summary>
        /// The dice the effect rolled or gained.
        /// </summary>
        public IEnumerable<Die>? EffectDice { get; set; }

        /// <summary>
        /// The potion use that runs this effect, null otherwise.
        /// </summary>
        public UsePotionAction? SourceUsePotionAction { get; set; }

        public void SpendTimeToRollDice(int timeToSpend, int numberOfDice, DieType dieType)
        {
            SpendTime(timeToSpend, SpendTimeReason.Effect);
            var hero = this.OwnerHeroCardController ?? this.OnePlayerHero;
            MoveAndRollDice(FindAvailableDice(d => d.IsDieType(dieType)).Take(numberOfDice).ToList(), RollDiceReason.Effect, hero.DicePool, hero);
        }
        #endregion BENEFICIARY AND DICE

        public override string ToString() => this.Identifier;
    }
}
