/*
 * Drives the game screen from the engine's events. Each activation the engine adds is queued, then
 * started through its view once the activation view factory says it can run beside the activations
 * and actions already being shown. A removed activation leaves the queue, or its view is
 * deactivated. Each action goes to its view before and after it is performed, and a performed
 * action stays pending until its view calls FinishedProcessingAction. After an action or an
 * answer, the panels are redrawn from the game state only once nothing is pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The root of the game screen: starts the game chosen on the new-game screen, shows each
    /// activation through its view as soon as it can be shown beside the others, and hands each
    /// performed action to its view; once no action is being shown, the panels show the game as it
    /// stands.
    /// </summary>
    public class GameViewController : MonoBehaviour
    {
        public ActivationViewFactory ActivationViewFactory;
        public GameActionViewFactory GameActionViewFactory;
        public ExplorationPanel ExplorationPanel;
        public EncounterPanel EncounterPanel;
        public BossFightPanel BossFightPanel;
        public HeroesPanel HeroesPanel;
        public PotionPanel PotionPanel;
        public LevelPanel LevelPanel;
        public DiceSupplyPanel DiceSupplyPanel;
        /// <summary>
        /// Boxes are paired with heroes by position in StartGame; boxes beyond the number of heroes
        /// are hidden.
        /// </summary>
        public DiceBox[] DiceBoxes;
        public TextMeshProUGUI GameOverLabel;
        public TutorialController TutorialController;
        public CardViewPrefabs CardViewPrefabs;

        /// <summary>
        /// Set by StartGame; RefreshPanels and the Find methods read it, so they need StartGame to
        /// have run first.
        /// </summary>
        [NonSerialized] public GameController GameController;

        /// <summary>
        /// Activations not yet shown, kept in the order they were added and retried by
        /// ShowWaitingActivations.
        /// </summary>
        private List<Activation> _waitingActivations = new List<Activation>();
        /// <summary>
        /// Activations being shown, each with its view; the key set is what
        /// CanActivateSimultaneously checks a waiting activation against.
        /// </summary>
        private Dictionary<Activation, ActivationView> _processingActivations = new Dictionary<Activation, ActivationView>();
        /// <summary>
        /// Performed actions whose views have not yet called FinishedProcessingAction; while any
        /// remain, panel refreshes wait.
        /// </summary>
        private List<GameAction> _processingActions = new List<GameAction>();

        /// <summary>
        /// Filled in StartGame with one box per hero; FindDiceBox reads it.
        /// </summary>
        public IDictionary<HeroCardController, DiceBox> ActiveDiceBoxes { get; } = new Dictionary<HeroCardController, DiceBox>();

        private void Awake()
        {
            // Awake runs before Start, so the shared card prefabs are set before StartGame
            // configures the panels.
            CardViewFactory.Prefabs = CardViewPrefabs;
        }

        /// <summary>
        /// Starts the game chosen on the new-game screen, or the setup of a DebugSettings asset
        /// when there is one and its heroes and dungeon are playable.
        /// </summary>
        private void Start()
        {
            // A new container is made when none exists, so the defaults below still apply.
            NewGameDataContainer newgame = NewGameDataContainer.Instance ?? NewGameDataContainer.CreateInstance();
            DebugSettings debug = Resources.Load<DebugSettings>("DebugSettings");
            // The debug settings are dropped with a warning unless every hero and the dungeon pass
            // the playable checks.
            if (debug != null && !(debug.Heroes.All(DLCHelper.IsHeroPlayable) && DLCHelper.IsDungeonPlayable(debug.Dungeon)))
            {
                Debug.LogWarning("The debug settings name a hero or dungeon that has not been bought");
                debug = null;
            }
            if (debug == null)
            {
                // An empty hero list falls back to "Warrior", a null dungeon to "DragonsCave", and
                // an empty checklist collection is passed as null.
                string[] heroes = newgame.Heroes.Any() ? newgame.Heroes.ToArray() : new[] { "Warrior" };
                Game game = new Game(newgame.Dungeon ?? "DragonsCave", heroes, newgame.Potion, newgame.Campaign, newgame.Difficulty, newgame.Checklists.Any() ? newgame.Checklists : null);
                StartGame(new GameController(game), newgame.IsTutorial);
            }
            else
            {
                // A debug game never runs as a tutorial, but it still takes its potion from the
                // new-game container.
                StartGame(DebugGame(debug, newgame.Potion), false);
            }
            // Only the game that the new-game hint started is the tutorial.
            newgame.IsTutorial = false;
        }

        /// <summary>
        /// Builds the game from the debug settings and sets up a starting position before any view
        /// is attached. StartGame subscribes only after this returns, so the view handlers do not
        /// see the setup actions.
        /// </summary>
        private GameController DebugGame(DebugSettings debug, string potion)
        {
            Dictionary<string, Checklist> checklists = null;
            if (debug.EnableProgression)
            {
                // Hero i gets the checklist named at index i, or "BaseGameChecklist" when the list
                // is null or shorter. Each earned talent has all its unchecked boxes checked
                // green, and every hero gets the same focus and basic skill.
                checklists = debug.Heroes.Select((hero, i) =>
                {
                    var checklist = new Checklist(debug.ChecklistIdentifiers?.ElementAtOrDefault(i) ?? "BaseGameChecklist");
                    foreach (Talent talent in checklist.Focuses.SelectMany(f => f.Talents).Where(t => debug.EarnedTalents?.Contains(t.Identifier) == true))
                    {
                        checklist.CheckCheckboxes(talent, CheckboxColor.Green, talent.NumberOfUncheckedCheckboxes);
                    }
                    checklist.SetChosenFocus(debug.FocusIdentifier);
                    checklist.SetChosenBasicSkill(debug.BasicSkill);
                    return (hero, checklist);
                }).ToDictionary(p => p.hero, p => p.checklist);
            }
            Game game = new Game(debug.Dungeon, debug.Heroes, potion, NewGameDataContainer.Instance.Campaign, debug.Difficulty, checklists);
            // A seed of zero means none is set, and the game keeps its own.
            if (debug.RandomSeed != 0)
            {
                game.Seed = debug.RandomSeed;
            }
            game.CurrentLevelNumber = debug.InitialLevel;
            game.DungeonCard.CurrentFloorNumber = debug.InitialFloor;
            var gc = new GameController(game);
            HeroCardController hero = gc.OnePlayerHero;
            // Finds an encounter card by identifier; First throws InvalidOperationException when
            // no card matches.
            EncounterCardController Card(string identifier) => gc.EncounterCardControllers.First(e => e.Identifier == identifier);
            // A null list becomes an empty sequence, so no cards move.
            gc.MoveCards(debug.InitialEncounters?.Select(Card) ?? Enumerable.Empty<CardController>(), gc.DoorArea);
            gc.MoveCards(debug.InitialItems?.Select(Card) ?? Enumerable.Empty<CardController>(), hero.ItemLocation);
            foreach (string skill in debug.InitialSkills ?? new string[0])
            {
                gc.DoAction(new GainSkillAction(gc, game, gc, hero, Card(skill)));
            }
            // Adds each potion named in InitialPotions that is not yet active; names that match no
            // potion in game.Potions are ignored.
            game.ActivePotions.AddRange(game.Potions.Where(p => debug.InitialPotions?.Contains(p.Identifier) == true && !game.ActivePotions.Contains(p)));
            // Damage and poison are read by hero index, and missing entries count as zero: with
            // InitialDamage [2] and two heroes, the first hero takes 2 wounds and the second takes
            // none.
            foreach (var (h, i) in gc.HeroCardControllers.Select((h, i) => (h, i)).ToList())
            {
                gc.TakeDamage(h, debug.InitialDamage?.ElementAtOrDefault(i) ?? 0, TakeDamageReason.Consequences);
                gc.MovePoisonTokens(null, h.Tokens, debug.InitialPoison?.ElementAtOrDefault(i) ?? 0, MovePoisonTokensReason.Poison);
            }
            // Moves the first DiscardExtraCards cards of the deck to the discard pile; zero moves
            // none.
            gc.MoveCards(gc.Deck.CardControllers.Take(debug.DiscardExtraCards), gc.Discard);
            if (debug.FixDice)
            {
                var fixedDice = new Dictionary<DieType, int[]>
                {
                    { DieType.Strength, debug.FixedStrengthDice },
                    { DieType.Agility, debug.FixedAgilityDice },
                    { DieType.Magic, debug.FixedMagicDice },
                    { DieType.Heroic, debug.FixedHeroicDice },
                    { DieType.Poison, debug.FixedPoisonDice }
                };
                // Only die types with a non-empty array get a queue, holding the values in array
                // order.
                foreach (var dice in fixedDice.Where(d => d.Value?.Length > 0))
                {
                    game.FixedDiceValues[dice.Key] = new Queue<int>(dice.Value);
                }
            }
            return gc;
        }

        public void StartGame(GameController gameController, bool isTutorial)
        {
            GameController = gameController;
            // Each added activation is queued, and the queue is tried at once, so a compatible
            // activation shows without waiting for the next frame.
            GameController.ActivationAdded += a => { _waitingActivations.Add(a); ShowWaitingActivations(); };
            GameController.ActivationRemoved += RemoveActivation;
            // Only the view of an activation already being shown is updated.
            GameController.ActivationChanged += a => { if (_processingActivations.TryGetValue(a, out ActivationView view)) view.SetEnabled(a, a.IsEnabled); };
            GameController.ActionPerforming += WillPerformAction;
            GameController.ActionPerformed += DidPerformAction;
            // Zip pairs heroes with boxes by position and stops at the shorter list: with two
            // heroes and four boxes, boxes 0 and 1 are configured and the next loop hides boxes 2
            // and 3.
            foreach (var (hero, box) in GameController.HeroCardControllers.Zip(DiceBoxes))
            {
                box.Configure(hero);
                ActiveDiceBoxes[hero] = box;
            }
            foreach (DiceBox box in DiceBoxes.Skip(ActiveDiceBoxes.Count))
            {
                box.gameObject.SetActive(false);
            }
            HeroesPanel.Configure(GameController);
            PotionPanel.Configure(GameController);
            if (isTutorial)
            {
                TutorialController.Configure(GameController);
            }
            // The tutorial object is configured only for a tutorial game and hidden otherwise.
            TutorialController.gameObject.SetActive(isTutorial);
            // The handlers are attached above before the game starts, so activations and actions
            // raised by starting it reach the views.
            GameController.StartGame();
            RefreshPanels();
        }

        /// <summary>
        /// Retrying each frame shows a blocked activation once the block clears, even if no event
        /// follows.
        /// </summary>
        private void Update()
        {
            if (_waitingActivations.Any())
            {
                ShowWaitingActivations();
            }
        }

        private void ShowWaitingActivations()
        {
            // The loop runs over a copy because it removes from the list, and the Contains check
            // skips an activation removed while the loop runs.
            foreach (Activation activation in _waitingActivations.ToList())
            {
                // The keys are copied again for each test, so activations started earlier in this
                // loop count against later ones.
                if (_waitingActivations.Contains(activation) && ActivationViewFactory.CanActivateSimultaneously(activation, _processingActivations.Keys.ToList(), _processingActions))
                {
                    _waitingActivations.Remove(activation);
                    ActivationView view = ActivationViewFactory.GetViewForActivation(activation, this);
                    _processingActivations[activation] = view;
                    view.Activate(activation);
                }
            }
        }

        private void RemoveActivation(Activation activation)
        {
            _waitingActivations.Remove(activation);
            // Only an activation that is being shown has a view to deactivate; a waiting one is
            // just dropped from the queue.
            if (_processingActivations.Remove(activation, out ActivationView view))
            {
                view.Deactivate(activation);
            }
        }

        public void WillProceedWithActivation(Activation activation)
        {
        }

        /// <summary>
        /// An answer that no action is shown for (a fled door entered again, a door discarded)
        /// shows the game as it stands.
        /// </summary>
        public void ProceededWithActivation(Activation activation)
        {
            if (!_processingActions.Any())
            {
                RefreshPanels();
            }
            // Shown activations update their displays, and the waiting ones are retried after the
            // answer.
            UpdateActivationViewDisplays();
            ShowWaitingActivations();
        }

        public void UpdateActivationViewDisplays()
        {
            // The dictionary is copied because changing it while it is enumerated would throw
            // InvalidOperationException.
            foreach (var shown in _processingActivations.ToList())
            {
                shown.Value.UpdateDisplay(shown.Key);
            }
        }

        private void WillPerformAction(GameAction action)
        {
            // The view hears of the action before the engine performs it; the base view does
            // nothing at this point.
            GameActionViewFactory.GetViewForAction(action, this).WillPerformAction(action);
            if (action is DescendAction descend)
            {
                ODDSocialHelper.CheckWillPerformDescendAction(descend);
            }
        }

        private void DidPerformAction(GameAction action)
        {
            // The action is added before its view is told, so a view that finishes at once, as the
            // base view does, finds the action here to remove.
            _processingActions.Add(action);
            CheckAchievements(action);
            if (action is RevealDungeonBossAction)
            {
                // The boss panel is set up before the action's view shows the reveal.
                BossFightPanel.Configure(GameController.DungeonCardController);
            }
            GameActionViewFactory.GetViewForAction(action, this).DidPerformAction(action);
        }

        /// <summary>
        /// Called by an action's view once it has shown the action.
        /// </summary>
        public void FinishedProcessingAction(GameAction action)
        {
            // Panels refresh only after the last pending action is done: with two pending, the
            // first to finish leaves one and no refresh happens.
            _processingActions.Remove(action);
            if (!_processingActions.Any())
            {
                RefreshPanels();
            }
            ShowWaitingActivations();
        }

        private void CheckAchievements(GameAction action)
        {
            // Only the action types listed are checked, and the first matching case wins.
            switch (action)
            {
                case ChangeStateAction a: ODDSocialHelper.CheckChangeStateAction(a); break;
                case ConvertExperienceToPotionAction a: ODDSocialHelper.CheckConvertExperienceToPotionAction(a); break;
                case GainExperiencePointsAction a: ODDSocialHelper.CheckGainExperiencePointsAction(a); break;
                case GainSkillAction a: ODDSocialHelper.CheckGainSkillAction(a); break;
                case LeaveRoomAction a: ODDSocialHelper.CheckLeaveRoomAction(a); break;
                case RevealDungeonBossAction a: ODDSocialHelper.CheckRevealDungeonBossAction(a); break;
                case SpendTimeAction a: ODDSocialHelper.CheckSpendTimeAction(a); break;
                case SufferConsequencesAction a: ODDSocialHelper.CheckSufferConsequencesAction(a); break;
                case TakeDamageAction a: ODDSocialHelper.CheckTakeDamageAction(a); break;
                case GameOverAction a:
                    ODDSocialHelper.CheckGameOverAction(a);
                    // At game over, the campaign record is updated before RecordEndGame is given
                    // the campaign.
                    RecordCampaignGame(GameController.Game);
                    ODDSocialHelper.RecordEndGame(GameController, GameController.Game.Campaign);
                    break;
            }
        }

        /// <summary>
        /// A campaign counts its games and keeps the lowest difficulty played; it is over once every
        /// dungeon it offers has been won.
        /// </summary>
        private static void RecordCampaignGame(Game game)
        {
            Campaign campaign = game.Campaign;
            if (campaign == null)
            {
                // A game outside a campaign records nothing.
                return;
            }
            campaign.NumberOfGames++;
            // Keeps the smaller of the stored and played difficulty by the enum's order.
            campaign.LowestDifficulty = campaign.LowestDifficulty < game.Difficulty ? campaign.LowestDifficulty : game.Difficulty;
            if (game.GameOverEndingResult == EndingResult.WonGame)
            {
                campaign.WonDungeons.Add(game.DungeonCard.Identifier);
            }
            // The campaign is over once every core-game dungeon identifier is in WonDungeons; wins
            // in other dungeons do not count toward this.
            campaign.IsCampaignOver = GameConstants.CoreGameDungeons.All(campaign.WonDungeons.Contains);
        }

        /// <summary>
        /// Shows the doors, the encounter or the boss fight, whichever the game is at, and the
        /// heroes, dice, potions, level and time as they stand.
        /// </summary>
        private void RefreshPanels()
        {
            // The boss check takes priority over the encounter check, so exactly one of the three
            // panels is active.
            bool boss = GameController.IsCurrentChallengeBoss();
            bool encounter = !boss && GameController.CurrentEncounterCardController != null;
            BossFightPanel.gameObject.SetActive(boss);
            EncounterPanel.gameObject.SetActive(encounter);
            ExplorationPanel.gameObject.SetActive(!boss && !encounter);
            if (boss || encounter)
            {
                (boss ? BossFightPanel.ConsequencesPanel : EncounterPanel.ConsequencesPanel).Configure(GameController);
                foreach (ChallengeBoxController box in GameController.ActiveChallengeBoxesForCurrentChallenge)
                {
                    // Boxes that have no view found are skipped.
                    FindChallengeBoxView(box)?.UpdateNumberLabel();
                }
            }
            else
            {
                ExplorationPanel.ConfigureWithGame(GameController);
            }
            HeroesPanel.Refresh();
            // Views are added only for active potions not yet shown; none are removed here.
            foreach (PotionController potion in GameController.ActivePotionControllers.Where(p => PotionPanel.FindPotionView(p) == null))
            {
                PotionPanel.AddPotionView(potion);
            }
            PotionPanel.UpdateTokens(GameController.NumberOfPotionTokens);
            LevelPanel.Configure(GameController);
            ExplorationPanel.HourglassView.Configure(GameController);
            DiceSupplyPanel.Configure(GameController.GeneralSupply);
            foreach (DiceBox box in ActiveDiceBoxes.Values)
            {
                box.Refresh();
            }
            // A null result means the game is not over, so the label is empty; any result other
            // than a win shows the loss text.
            GameOverLabel.text = GameController.Game.GameOverEndingResult switch
            {
                EndingResult.WonGame => "The boss is beaten: victory!",
                null => "",
                _ => "The heroes have fallen."
            };
        }

        /// <summary>
        /// Searches the boss panel during a boss challenge and the encounter panel otherwise.
        /// </summary>
        public ChallengeBoxView FindChallengeBoxView(ChallengeBoxController box) => GameController.IsCurrentChallengeBoss()
            ? BossFightPanel.FindChallengeBoxView(box)
            : EncounterPanel.FindChallengeBoxView(box);
        /// <summary>
        /// The indexer throws KeyNotFoundException for a hero without a box.
        /// </summary>
        public DiceBox FindDiceBox(HeroCardController hero) => ActiveDiceBoxes[hero];
        /// <summary>
        /// Gives null when the die's owner is not a hero.
        /// </summary>
        public DiceBox FindDiceBox(Die die) => GameController.FindDieOwner(die) is HeroCardController hero ? ActiveDiceBoxes[hero] : null;
        public Button FindReturnDiceButton() => GameController.IsCurrentChallengeBoss() ? BossFightPanel.ReturnDiceButton : EncounterPanel.ReturnDiceButton;
    }
}
