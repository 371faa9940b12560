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

        public virtual BaseModel BaseModel => null;

        #region GAME
        public int NumberOfHeroes => this.GameController.Game.HeroCards.Count();
        public bool IsForestOfShadowsMode => this.GameController.Game.IsForestOfShadowsMode;
        public IEnumerable<HeroCardController> HeroCardControllers => this.GameController.Game.HeroCards.Select(FindHeroCardController);

        /// <summary>
        /// The hero in solo play, and the first hero in a two-hero game.
        /// </summary>
        public HeroCardController OnePlayerHero => this.HeroCardControllers.First();
        public DungeonCardController DungeonCardController => (DungeonCardController)FindCardController(this.GameController.Game.DungeonCard);
        public int CurrentDungeonFloorNumber => this.DungeonCardController.CurrentFloorNumber;
        public StairsCardController StairsCardController => (StairsCardController)FindCardController(this.GameController.Game.StairsCard);

        /// <summary>
        /// The stairs card shows once the dungeon deck is empty.
        /// </summary>
        public bool IsStairsCardVisible => this.TimeRemaining == 0;
        public int TimeRemaining => this.GameController.Game.Deck.NumberOfCards;
        public Journal Journal => this.GameController.Game.Journal;
        public Die PoisonDie => this.GameController.Game.PoisonDie;

        public LocationController GeneralSupply => FindLocationController(this.GameController.Game.GeneralSupply);
        public LocationController Deck => FindLocationController(this.GameController.Game.Deck);
        public LocationController Discard => FindLocationController(this.GameController.Game.Discard);
        public LocationController DoorArea => FindLocationController(this.GameController.Game.DoorArea);
        public LocationController OutOfGame => FindLocationController(this.GameController.Game.OutOfGame);

        public StateController? CurrentStateController => this.GameController.Game.CurrentState == null ? null : FindStateController(this.GameController.Game.CurrentState.StateType);
        public ChallengeController? CurrentChallengeController => this.GameController.Game.CurrentChallenge == null ? null : (ChallengeController)this.GameController.FindController(this.GameController.Game.CurrentChallenge);
        public bool IsCurrentChallengeBoss() => this.CurrentChallengeController?.IsBoss == true;
        public bool IsCurrentState(StateType stateType) => this.CurrentStateController?.StateType == stateType;
        public bool IsGameOver => this.GameController.Game.GameOverEndingResult.HasValue;
        public int GetMaximumNumberOfDoors() => 4;
        #endregion GAME

        #region FIND
        public CardController FindCardController(Card card) => this.GameController.FindController(card) as CardController;
        public HeroCardController FindHeroCardController(HeroCard heroCard) => FindCardController(heroCard) as HeroCardController;
        public LevelController FindLevelController(Level level) => FindCardController(level) as LevelController;
        public LocationController FindLocationController(Location location) => this.GameController.FindController(location) as LocationController;
        public StateController FindStateController(StateType stateType) => this.GameController.FindController(this.GameController.Game.States.First(s => s.StateType == stateType)) as StateController;
        public Challenge FindChallenge(BossController boss) => (Challenge)boss.BaseModel;
        public IEnumerable<Die> FindDice(Func<Die, bool> criteria) => this.GameController.Game.Dice.Where(criteria);
        public EffectController ToEffect() => this as EffectController;

        public IEnumerable<ChallengeBoxController> CreateChallengeBoxControllers(IEnumerable<ChallengeBox> challengeBoxes)
        {
            return challengeBoxes.Select(box => this.GameController.Add(new ChallengeBoxController(this.GameController, box))).ToList();
        }
        #endregion FIND

        #region ACTIONS
        public void MoveCard(CardController card, LocationController destination)
        {
            ((Location)destination.BaseModel).AddCard(card.Card);
        }

        public void MoveCards(IEnumerable<CardController> cards, LocationController destination)
        {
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
            this.GameController.Game.StairsCard.TokenCount += adjustment;
        }

        /// <summary>
        /// Each stairs token placed wounds the hero with the fewest wounds.
        /// </summary>
        public void PlaceStairsTokens(int count)
        {
            AdjustStairsTokens(count);
            TakeDamage(this.HeroCardControllers.OrderBy(h => h.Wounds).First(), count, TakeDamageReason.StairsTokens);
        }

        public void TakeDamage(HeroCardController hero, int amount, TakeDamageReason reason)
        {
            this.GameController.DoAction(new TakeDamageAction(this.GameController, this.GameController.Game, this, hero, amount, reason));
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
            foreach (HeroCardController hero in this.HeroCardControllers.Where(h => h.NumberOfPoisonTokens > 0).ToList())
            {
                if (rolledValue <= hero.NumberOfPoisonTokens)
                {
                    TakeDamage(hero, 1, TakeDamageReason.Poison);
                }
                MovePoisonTokens(hero.Tokens, null, 1, MovePoisonTokensReason.RemoveFromHero);
            }
        }
        #endregion ACTIONS

        #region ACTIVATIONS
        public void ActivateRollDice(IEnumerable<Die> dice, RollDiceReason reason, IEnumerable<HeroCardController> decisionMakers, Action<Activation>? response = null, bool fromSavedGame = false)
        {
            this.GameController.Activate(new RollDiceActivation(this.GameController, this, dice, reason, decisionMakers, response));
        }
        #endregion ACTIVATIONS
    }
}
