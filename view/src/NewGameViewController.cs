/*
 * Runs the new-game screen, where the player picks heroes and one dungeon and then starts a game.
 * Start builds both grids from throwaway Game and GameController instances, one per card, and
 * wires each toggle to handlers that limit how many heroes can be selected, keep a single dungeon
 * selected, and send unplayable cards to the purchase panel. In campaign mode, selected heroes are
 * linked to the campaign's checklists through _heroToCampaignChecklists, and UpdateProgression
 * shows each link on its hero view. StartGame checks the selection, copies it into the
 * NewGameDataContainer and then either shows the difficulty warning or opens the loading screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Handelabra.OneDeckDungeon.Engine;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine.U2D;
using DG.Tweening;
using TMPro;

namespace Handelabra.OneDeckDungeon.View
{
    public class NewGameViewController : ViewController
    {
        public ScrollRect HeroScrollView;
        public GridLayoutGroup HeroGrid;
        public NewGameHeroItemView HeroItemPrefab;

        public ScrollRect DungeonScrollView;
        public GridLayoutGroup DungeonGrid;
        public NewGameDungeonItemView DungeonItemPrefab;
        public ColorLibrary HighlightColorLibrary;
        public SpriteAtlas DungeonUnselectedSpriteAtlas;
        public SpriteAtlas DungeonSelectedSpriteAtlas;
        public FullCardPanel FullCardPanel;
        public GameObject HintPopup;

        public Image DungeonSelectHeading;
        public Image HeroSelectHeading;
        public TextMeshProUGUI HeroSelectLabel;
        public Toggle HeroProgressionToggle;
        public Button SwapChecklistsButton;

        public GameObject CampaignDifficultyWarningPanel;
        public TextMeshProUGUI CampaignDifficultyWarningLabel;

        public PurchasePanel PurchasePanel;

        /// <summary>
        /// Identifier of the most recently selected playable hero. When two heroes are allowed, the
        /// selection handler never deselects this one. Example: pick A, then B (this becomes B),
        /// then C; A is the one turned off.
        /// </summary>
        private string _lastHeroSelected;

        /// <summary>
        /// Start lowers this limit to the campaign's hero count, or to 1 for the tutorial hint
        /// game.
        /// </summary>
        private int _maxNumberOfHeroes = 2;

        /// <summary>
        /// These two collections are created only in campaign mode and stay null otherwise; the
        /// null checks in the hero toggle handler rely on that.
        /// </summary>
        [System.NonSerialized] private List<ChecklistController> _campaignChecklists;
        /// <summary>
        /// Maps a hero identifier (its view's name) to the campaign checklist currently linked to
        /// it.
        /// </summary>
        [System.NonSerialized] private Dictionary<string, ChecklistController> _heroToCampaignChecklists;

		/// <summary>
		/// The campaign and hint settings must be in place before the grids are built, because the
		/// toggle handlers and the tutorial preselect read _maxNumberOfHeroes, showHint and the
		/// checklist collections.
		/// </summary>
		void Start()
		{
            MusicHelper.EnsureMusicIsPlaying("MainMenu");

            NewGameDataContainer newgame = NewGameDataContainer.Instance;
            if (newgame == null)
            {
                newgame = NewGameDataContainer.CreateInstance();
            }

            bool showHint = false;
            if (newgame.Campaign != null)
            {
                // A campaign fixes the hero count, so the label and limit follow it.
                _maxNumberOfHeroes = newgame.Campaign.NumberOfHeroes;
                HeroSelectLabel.text = _maxNumberOfHeroes == 1 ? "Choose a Hero" : "Choose Two Heroes";
                // The progression toggle is hidden because campaign checklists replace the
                // per-hero saved checklists.
                HeroProgressionToggle.gameObject.SetActive(false);
                _campaignChecklists = new List<ChecklistController>();
                foreach (Checklist c in newgame.Campaign.Checklists)
                {
                    // One controller per campaign checklist; this list is the pool that selected
                    // heroes get linked to.
                    ChecklistController cc = new ChecklistController(c, null, newgame.Campaign);
                    _campaignChecklists.Add(cc);
                }
                _heroToCampaignChecklists = new Dictionary<string, ChecklistController>();
                if (_maxNumberOfHeroes > 1)
                {
                    // Swapping checklists needs two heroes, so the button appears only then.
                    SwapChecklistsButton.gameObject.SetActive(true);
                }
            }
            else
            {
                // The hint is offered only outside a campaign and only when both preferences are
                // set. It is then switched off so it appears once.
                showHint = PlayerPrefsX.GetBool("ShowNewGameHint") && PlayerPrefsX.GetBool("EnableHints");
                if (showHint)
                {
                    PlayerPrefsX.SetBool("ShowNewGameHint", false);
                    HintPopup.SetActive(true);
                    // The tutorial forces Easy difficulty and one hero; DragonsCave is preselected
                    // further down when showHint is true.
                    newgame.Difficulty = Difficulty.Easy;
                    newgame.IsTutorial = true;
                    _maxNumberOfHeroes = 1;
                    HeroSelectLabel.text = "Choose a Hero";
                }
            }

			// Build the hero grid
			HeroGrid.transform.DestroyAllChildren();
            // Each hero gets a one-hero game on a fixed dungeon, only to obtain its card
            // controller for display.
            List<HeroCardController> doubleSided = new List<HeroCardController>();
			foreach (string hero in GameConstants.AvailableHeroes)
            {
                Game game = new Game("DragonsCave", new string[] { hero });
                GameController gc = new GameController(game);
                HeroCardController cc = gc.HeroCardControllers.First();
                doubleSided.Add(cc);
            }
            foreach (HeroCardController cc in doubleSided)
            { 
                NewGameHeroItemView v = GameObject.Instantiate(HeroItemPrefab, HeroGrid.transform);
				// Views are named by card identifier because later code finds heroes by name: the
				// checklist keys, Find in ShowPurchasePanel, and the hero list in StartGame.
				v.name = cc.Identifier;
				v.gameObject.SetActive(true);
                v.ShowFullCard.FullCardPanel = this.FullCardPanel;
				v.Configure(cc);
                UpdateProgression(v);
                DoubleClickToggle toggle = v.Toggle;
                toggle.OnDoubleClick.AddListener(v.ShowFullCard.Show);
                toggle.onValueChanged.AddListener((bool selected) =>
                {
                    Debug.Log("Selected: " + cc.Identifier);
                    // Gathered inside the handler, after this toggle has changed, so the count
                    // below includes this toggle.
                    DoubleClickToggle[] toggles = HeroGrid.GetComponentsInChildren<DoubleClickToggle>();
                    if (selected)
                    {
                        if (DLCHelper.IsHeroPlayable(cc.Identifier))
                        {
                            ChecklistController oldLinkedChecklist = null;
                            // Over the limit. Example with a limit of 1: selecting B while A is on
                            // gives a count of 2, so A is turned off.
                            if (toggles.Count(t => t.isOn) > _maxNumberOfHeroes)
                            {
                                // Deselect one that isn't this one (unless this was the last one selected)
                                IEnumerable<DoubleClickToggle> others = toggles.Where(t => t != toggle && t.isOn);
                                // With a limit of 1 the only other selected toggle is the previous
                                // hero. With 2, the last-selected hero is excluded so that the
                                // older pick is the one dropped.
                                if (_maxNumberOfHeroes >= 2)
                                {
                                    others = others.Where(other => other.name != _lastHeroSelected);
                                }
                                DoubleClickToggle toDeselect = others.First();
                                toDeselect.isOn = false;
                                // The dropped hero's checklist is passed on to the new hero, so
                                // replacing a hero keeps the same campaign checklist slot.
                                if (_heroToCampaignChecklists != null && _heroToCampaignChecklists.ContainsKey(toDeselect.name))
                                {
                                    oldLinkedChecklist = _heroToCampaignChecklists[toDeselect.name];
                                    _heroToCampaignChecklists.Remove(toDeselect.name);
                                }
                            }
                            _lastHeroSelected = cc.Identifier;
                            if (_heroToCampaignChecklists != null)
                            {
                                if (oldLinkedChecklist == null)
                                {
                                    // Otherwise the hero takes the first campaign checklist not
                                    // yet linked to any hero; this is null if every checklist is
                                    // taken.
                                    oldLinkedChecklist = _campaignChecklists.Except(_heroToCampaignChecklists.Values).FirstOrDefault();
                                }
                                if (oldLinkedChecklist != null)
                                {
                                    _heroToCampaignChecklists[toggle.name] = oldLinkedChecklist;
                                }
                            }
                        }
                        else
                        {
                            // An unplayable hero is turned back off. A successful purchase in
                            // ShowPurchasePanel turns it on again, and the handler then runs
                            // through the playable branch.
                            toggle.isOn = false;
                            ShowPurchasePanel(cc);
                        }
                    }
                    else if (_heroToCampaignChecklists != null && _heroToCampaignChecklists.ContainsKey(cc.Identifier))
                    {
                        _heroToCampaignChecklists.Remove(cc.Identifier);
                    }
                    // Hero views switch card side only when exactly two heroes are on.
                    ConfigureAllHeroes(toggles.Count(t => t.isOn) == 2);
                    if (newgame.Campaign != null)
                    {
                        // Links may have changed, so every hero view's checklist display is
                        // refreshed.
                        UpdateAllHeroProgression();
                    }
                });
                if (HighlightColorLibrary.colors.ContainsKey(cc.Identifier))
                {
                    toggle.graphic.color = HighlightColorLibrary.colors[cc.Identifier];
                }
			}

			// Build the Dungeon grid
            string[] availableDungeons = newgame.Campaign == null ? GameConstants.AvailableDungeons : GameConstants.CoreGameDungeons;
            List<DungeonCardController> dungeons = new List<DungeonCardController>();
            foreach (string dungeon in availableDungeons)
            {
                // Each dungeon is paired with a fixed hero only to build its dungeon card
                // controller.
                Game game = new Game(dungeon, new string[] { "Paladin" });
                GameController gc = new GameController(game);
                dungeons.Add(gc.DungeonCardController);
            }
            foreach (DungeonCardController dc in dungeons)
			{
                NewGameDungeonItemView view = GameObject.Instantiate(DungeonItemPrefab, DungeonGrid.transform);
				view.name = dc.Identifier;
				view.gameObject.SetActive(true);
                view.ShowFullCard.FullCardPanel = this.FullCardPanel;
                view.ShowFullCard.OverrideShowFrontSide = true;
                view.ShowFullCard.ContextCards = dungeons.Cast<CardController>();
                view.Configure(dc, newgame.Campaign);
                DoubleClickToggle toggle = view.Toggle;
                toggle.OnDoubleClick.AddListener(view.ShowFullCard.Show);
                toggle.onValueChanged.AddListener(selected =>
                {
                    Debug.Log("Selected: " + dc.Identifier);
                    if (selected)
                    {
                        if (DLCHelper.IsDungeonPlayable(dc.Identifier))
                        {
                            DoubleClickToggle[] toggles = DungeonGrid.GetComponentsInChildren<DoubleClickToggle>();
                            // Turning the other dungeons off fires their handlers, which switch
                            // them back to the unselected sprite, so at most one dungeon stays on.
                            foreach (DoubleClickToggle other in toggles.Where(t => t != toggle))
                            {
                                other.isOn = false;
                            }
                            // Both atlases are keyed by the dungeon's boss identifier, not the
                            // dungeon's own identifier.
                            view.CardImage.sprite = DungeonSelectedSpriteAtlas.GetSprite(dc.BossController.Identifier);
                        }
                        else
                        {
                            toggle.isOn = false;
                            ShowPurchasePanel(dc);
                        }
                    }
                    else
                    {
                        view.CardImage.sprite = DungeonUnselectedSpriteAtlas.GetSprite(dc.BossController.Identifier);
                    }
                });
                if (HighlightColorLibrary.colors.ContainsKey(dc.Identifier))
                {
                    toggle.graphic.color = HighlightColorLibrary.colors[dc.Identifier];
                }
                // This must come after AddListener: setting isOn fires the handler, so the
                // preselected dungeon still goes through the playability check and the sprite
                // swap.
                if (showHint && dc.Identifier == "DragonsCave")
                {
                    toggle.isOn = true;
                }
			}

			// Both lists open scrolled to their start.
			DungeonScrollView.horizontalNormalizedPosition = 0;
			HeroScrollView.horizontalNormalizedPosition = 0;
		}

        /// <summary>
        /// The first callback gets the purchase result. On success it finds the view by card
        /// identifier, refreshes its indicator and turns its toggle on, which re-enters the
        /// selection handler. The second callback closes the panel and refreshes every indicator.
        /// </summary>
        private void ShowPurchasePanel(CardController card)
        {
            Debug.Log("ShowPurchasePanel: " + card.Identifier);
            PurchasePanel.gameObject.SetActive(true);
            PurchasePanel.Configure(card, (bool success) =>
            {
                if (success)
                {
                    if (card.CardType == CardType.Dungeon)
                    {
                        Transform t = DungeonGrid.transform.Find(card.Identifier);
                        NewGameDungeonItemView v = t.GetComponent<NewGameDungeonItemView>();
                        v.UpdatePurchaseIndicator();
                        Toggle toggle = t.GetComponent<Toggle>();
                        toggle.isOn = true;
                    }
                    else if (card.CardType == CardType.Hero)
                    {
                        Transform t = HeroGrid.transform.Find(card.Identifier);
                        NewGameHeroItemView v = t.GetComponent<NewGameHeroItemView>();
                        v.UpdatePurchaseIndicator();
                        Toggle toggle = t.GetComponent<Toggle>();
                        toggle.isOn = true;
                    }
                }
            }, () =>
            {
                PurchasePanel.gameObject.SetActive(false);
                UpdateAllPurchaseIndicators();
            });
        }

        /// <summary>
        /// Called after the purchase panel closes, since a purchase may make several cards
        /// playable.
        /// </summary>
        private void UpdateAllPurchaseIndicators()
        {
            NewGameDungeonItemView[] dungeonViews = DungeonGrid.transform.GetComponentsInChildren<NewGameDungeonItemView>();
            foreach (NewGameDungeonItemView v in dungeonViews)
            {
                v.UpdatePurchaseIndicator();
            }
            NewGameHeroItemView[] heroViews = HeroGrid.transform.GetComponentsInChildren<NewGameHeroItemView>();
            foreach (NewGameHeroItemView v in heroViews)
            {
                v.UpdatePurchaseIndicator();
            }
        }

        /// <summary>
        /// Picks the checklist a hero view should show. In a campaign, a selected hero gets its
        /// linked checklist with saved choices restored, and an unselected hero gets none. Outside
        /// a campaign, the hero's saved checklist is shown only while the progression toggle is on.
        /// A selected campaign hero with no link also ends up with null.
        /// </summary>
        private void UpdateProgression(NewGameHeroItemView view)
        {
            ChecklistController controller = null;
            NewGameDataContainer newgame = NewGameDataContainer.Instance;
            if (newgame.Campaign != null)
            {
                if (view.Toggle.isOn)
                {
                    if (_heroToCampaignChecklists.ContainsKey(view.name))
                    {
                        controller = _heroToCampaignChecklists[view.name];
                        if (controller.Checklist.ChoosableFocuses.Count() > 0)
                        {
                            // The saved focus is stored per hero; the first choosable focus is the
                            // default when nothing has been saved.
                            string key = GameConstants.GetCampaignChecklistFocusKey(view.name);
                            string focusIdentifier = PlayerPrefsX.GetString(key, controller.Checklist.ChoosableFocuses.First().Identifier);
                            controller.Checklist.SetChosenFocus(focusIdentifier);
                        }
                        // A basic skill is restored only when some active talent is of the Basic
                        // type; the first basic skill definition is the default.
                        if (controller.Checklist.ActiveTalents.Any(t => t.TalentType == TalentType.Basic))
                        {
                            string key = GameConstants.GetCampaignChecklistBasicSkillKey(view.name);
                            string basicSkill = PlayerPrefsX.GetString(key, controller.Checklist.BasicSkillCardDefinitions.First().Identifier);
                            controller.Checklist.SetChosenBasicSkill(basicSkill);
                        }
                    }
                }
                else
                {
                    view.ConfigureWithChecklist(null);
                }
            }
            else if (HeroProgressionToggle.isOn)
            {
                // Loads the hero's saved checklist, or creates one from the base-game checklist.
                Checklist checklist = GameSerializer.LoadOrCreateChecklist(view.name, "BaseGameChecklist");
                controller = new ChecklistController(checklist, null, null, view.name);
            }
            view.ConfigureWithChecklist(controller);
        }

        /// <summary>
        /// Called after every change to the hero selection or to the checklist links.
        /// </summary>
        public void UpdateAllHeroProgression()
        {
            NewGameHeroItemView[] heroViews = HeroGrid.transform.GetComponentsInChildren<NewGameHeroItemView>();
            foreach (NewGameHeroItemView v in heroViews)
            {
                UpdateProgression(v);
            }
        }

        // Ensure we don't have 2 of the same hero in multiplayer
        private void ConfigureAllHeroes(bool multiplayer)
        {
            // Side 2 for a two-hero game, side 1 for solo. Only views showing the wrong side are
            // rebuilt.
            int cardSide = multiplayer ? 2 : 1;
            NewGameHeroItemView[] heroViews = HeroGrid.transform.GetComponentsInChildren<NewGameHeroItemView>();
            foreach (NewGameHeroItemView v in heroViews)
            {
                HeroCardController cc = v.Card.ToHero();
                if (cc.CardSide != cardSide)
                {
                    string[] identifiers;
                    if (multiplayer)
                    {
                        // The partner is Archer, or Mage when the hero is Archer, so the throwaway
                        // game never holds the same hero twice. Example: Warrior gives {Warrior,
                        // Archer}; Archer gives {Archer, Mage}.
                        string other = cc.Identifier == "Archer" ? "Mage" : "Archer";
                        identifiers = new string[] { cc.Identifier, other };

                    }
                    else
                    {
                        identifiers = new string[] { cc.Identifier };
                    }
                    Game game = new Game("DragonsCave", identifiers);
                    GameController gc = new GameController(game);
                    v.Configure(gc.HeroCardControllers.First());
                }
            }
        }

        /// <summary>
        /// Starts the game without further checks; StartGame calls it when no difficulty warning is
        /// needed.
        /// </summary>
        public void ActuallyStartGame()
        {
            EffectsHelper.PlayEffect("EndEncounter");
            MenuController.PushViewController("Loading");
        }

        public void StartGame()
        {
            NewGameDataContainer newgame = NewGameDataContainer.Instance;
            // Every game started from this screen begins with the Healing potion.
            newgame.Potion = "Healing";

            bool selectionIsValid = true;

            Toggle[] heroToggles = HeroGrid.GetComponentsInChildren<Toggle>();
            // These queries are lazy and run again at each use (Count, AddRange, foreach). Nothing
            // toggles between those uses, so they agree.
            IEnumerable<string> chosenHeroes = heroToggles.Where(t => t.isOn).Select(t => t.name);

            Toggle[] dungeonToggles = DungeonGrid.GetComponentsInChildren<Toggle>();
            IEnumerable<string> chosenDungeon = dungeonToggles.Where(t => t.isOn).Select(t => t.name);

            int numHeroes = chosenHeroes.Count();
            // Both checks run before returning so that both headings can bounce. Example: a
            // one-hero campaign with two heroes selected fails here even though 2 is allowed
            // otherwise.
            if (numHeroes == 0 || numHeroes > 2 || (newgame.Campaign != null && numHeroes != newgame.Campaign.NumberOfHeroes))
            {
                selectionIsValid = false;
                BounceHeading(HeroSelectHeading);
            }

            if (chosenDungeon.Count() != 1)
            {
                selectionIsValid = false;
                BounceHeading(DungeonSelectHeading);
            }

            if (selectionIsValid)
            {
                newgame.Heroes.Clear();
                newgame.Heroes.AddRange(chosenHeroes);
                newgame.Dungeon = chosenDungeon.First();

                // Remembers the chosen difficulty for the next visit.
                PlayerPrefsX.SetInt("DifficultyLevel", (int)newgame.Difficulty);
                PlayerPrefsX.Save();

                newgame.Checklists.Clear();
                if (HeroProgressionToggle.isOn || newgame.Campaign != null)
                {
                    foreach (string hero in chosenHeroes)
                    {
                        // Each chosen hero's checklist is read from the ShowFullCard component on
                        // its view, looked up by the hero's name.
                        newgame.Checklists[hero] = HeroGrid.transform.Find(hero).GetComponent<ShowFullCard>().Checklist.Checklist;
                    }
                }

                // Difficulties are compared by enum order. Picking one below the campaign's lowest
                // so far shows the warning instead of starting, and the game is not started from
                // here.
                if (newgame.Campaign != null && newgame.Campaign.LowestDifficulty.HasValue && newgame.Difficulty < newgame.Campaign.LowestDifficulty)
                {
                    CampaignDifficultyWarningPanel.SetActive(true);
                    CampaignDifficultyWarningLabel.text = string.Format(
                    "Playing this game on {0} difficulty will reduce your gauntlet run's scoring level from {1}. Are you sure?",
                    GameConstants.DifficultyNames[newgame.Difficulty],
                    GameConstants.DifficultyNames[newgame.Campaign.LowestDifficulty.Value]);
                }
                else
                {
                    ActuallyStartGame();
                }
            }
        }

        void BounceHeading(Image heading)
        {
            // Two yoyo loops scale the heading to 1.2 and back, so it ends at its starting size.
            heading.transform.DOScale(1.2f, GameConstants.ControlBounceDuration).SetLoops(2, LoopType.Yoyo);
        }

        /// <summary>
        /// Requires campaign mode, because the dictionary is null otherwise. With one linked hero,
        /// it moves to the first campaign checklist other than its current one; with two, the links
        /// are exchanged; with none, only the refresh runs.
        /// </summary>
        public void SwapChecklists()
        {
            if (_heroToCampaignChecklists.Count == 1)
            {
                KeyValuePair<string, ChecklistController> kvp = _heroToCampaignChecklists.First();
                ChecklistController otherChecklist = _campaignChecklists.First(c => c != kvp.Value);
                _heroToCampaignChecklists[kvp.Key] = otherChecklist;
            }
            else if (_heroToCampaignChecklists.Count == 2)
            {
                KeyValuePair<string, ChecklistController> kvp1 = _heroToCampaignChecklists.First();
                KeyValuePair<string, ChecklistController> kvp2 = _heroToCampaignChecklists.Last();
                _heroToCampaignChecklists[kvp1.Key] = kvp2.Value;
                _heroToCampaignChecklists[kvp2.Key] = kvp1.Value;
            }
            UpdateAllHeroProgression();
        }
    }
}
