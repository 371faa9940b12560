/*
 * Shows the row of door slots during exploration and turns explore and door-selection activations
 * into button states and callbacks, with one stored handler per activation kind. ConfigureWithGame
 * fills slot i from the i-th card of the door area and is reused after every change.
 * AnimateExploreAction flies temporary door icons from the hourglass to their slots and plays a
 * torch animation from an additively loaded scene. AnimateOpenDoorAction zooms a door scene's
 * camera from the chosen slot to the whole grid and then onto the encounter card image, and hands
 * over to EncounterPanel with a crossfade. Both animations can be turned off through player
 * preferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Handelabra.OneDeckDungeon.View
{
	public class ExplorationPanel : MonoBehaviour
    {
        // Inspector Fields.
        public Image DoorGridBackground;
        public DoorView[] DoorViews;
        public Button ExploreButton;
        public GameObject[] ExploreButtonIndicators;
        public Color EmptyBackgroundColor;
        public Color NotEmptyBackgroundColor;
        public EncounterPanel EncounterPanel;
        public HourglassView HourglassView;
        public DungeonCardView DungeonCardPanel;
        public Camera UICamera;
        public float DoorViewportAnimationDuration;
        public RawImage DoorRawImage;
        public RenderTexture DoorRenderTexture;
        public CanvasGroup CanvasGroup;
        public RectTransform MainPanel;
        public Color TemporaryDoorColor;

        // Fields.
        [NonSerialized] private Action _exploreCompletionHandler;
        /// <summary>
        /// Kept until Deactivate, unlike the explore handler, so each door click reports its card
        /// again.
        /// </summary>
        [NonSerialized] private Action<CardController> _selectCardCompletionHandler;

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void ConfigureWithGame(GameController gc)
        {
            // Just to be sure...
            for (var i = 0; i < DoorViews.Length; ++i)
            {
                var view = DoorViews[i];
                view.transform.localScale = Vector3.one;

                // Slots beyond the door area's count get null and show as empty; a card that is
                // not an EncounterCardController is passed on as null by the as cast.
                var card = gc.DoorArea.CardControllers.ElementAtOrDefault(i);

                if (card == null)
                {
                    view.ConfigureEmpty();
                }
                else
                {
                    view.ConfigureWithCard(card as EncounterCardController);
                }
            }

            DungeonCardPanel.Configure(gc.DungeonCardController, true, null, null);
        }
		
		/// <summary>
		/// Configures this panel with the given explore activation.
		/// </summary>
		/// <param name="activation"></param>
		public void ConfigureWithExploreActivation(ExploreActivation activation, Action completionHandler)
		{
			_exploreCompletionHandler = completionHandler;

			// Set up door indicators.
			int numberOfIndicators = activation.GameController.GetMaximumNumberOfDoors();

			// The first numberOfIndicators indicators are shown and the rest hidden; for example a
			// maximum of 3 doors with 5 indicators shows indexes 0 to 2.
			for (int i = 0; i < ExploreButtonIndicators.Length; i++)
			{
				ExploreButtonIndicators[i].SetActive(i < numberOfIndicators);
			}

            UpdateActivationEnabled(activation);

			ConfigureWithGame(activation.GameController);
		}

        public void UpdateActivationEnabled(ExploreActivation activation)
        {
            ExploreButton.interactable = activation.IsEnabled;
        }

        public DoorView FindDoorView(EncounterCardController card)
        {
            // Null when no slot holds the card.
            return DoorViews.FirstOrDefault(d => d.Card == card);
        }

        public IEnumerator AnimateExploreAction(ExploreAction action)
        {
            // Defaults to true when the preference was never saved.
            bool showAnimation = PlayerPrefsX.GetBool("ShowExploreAnimation", defaultValue:true);

            AudioObject torchEffect = null;

            if (showAnimation)
            {
                // Budget for the final wait: each door launched below takes one
                // DoorIconMoveInterval off it, so the waits add up to DoorIconMoveDuration; for
                // example duration 1.0, interval 0.2 and three doors give 0.6 inside the loop plus
                // 0.4 after it.
                var delay = GameConstants.DoorIconMoveDuration;

                // Rearrange the door cards that are to be re-explored.
                var tempDoors = new List<DoorView>();

                for (var i = 0; i < DoorViews.Length; i++)
                {
                    var view = DoorViews[i];
                    var card = action.GameController.DoorArea.CardControllers.ElementAtOrDefault(i);

                    // Only slots whose current door-area card is among the action's explored
                    // encounters get a flying icon.
                    if (card != null && action.DoorsExplored.Contains(card.ToEncounter()))
                    {
                        // The copy is parented to the hourglass and starts at a tenth of its size
                        // at its centre, so it appears to leave the deck before growing and moving
                        // to the slot.
                        var tempDoor = Instantiate(view, HourglassView.transform);
                        tempDoors.Add(tempDoor);
                        tempDoor.DoorImage.color = TemporaryDoorColor;
                        tempDoor.transform.localScale = Vector3.one * 0.1f;
                        tempDoor.transform.localPosition = Vector3.zero;
                        tempDoor.GetComponent<RectTransform>().sizeDelta = new Vector2(260, 186);

                        // Its own canvas with overrideSorting draws the icon above canvases of
                        // lower order; sortingOrder 200 + i stacks later slots over earlier ones.
                        var canvas = tempDoor.gameObject.AddComponent<Canvas>();
                        canvas.overrideSorting = true;
                        canvas.sortingOrder = 200 + i;

                        // One card leaves the hourglass deck per explored door, in both branches.
                        HourglassView.DecrementDeck();

                        var moveDuration = GameConstants.DoorIconMoveDuration;
                        tempDoor.transform.DOScale(1, moveDuration);
                        tempDoor.transform.DOMove(view.transform.position, moveDuration);

                        // Icons are launched one interval apart while earlier tweens are still
                        // running.
                        yield return new WaitForSeconds(GameConstants.DoorIconMoveInterval);
                        EffectsHelper.PlayEffect("DoorAdded");

                        delay -= GameConstants.DoorIconMoveInterval;
                    }
                }

                // Big pauses!
                yield return new WaitForSeconds(delay);
                yield return new WaitForSeconds(GameConstants.GetAnimationDuration(0.3f));

                var torchScene = SceneManager.GetSceneByName("ExploreAnimation");

                if (!torchScene.isLoaded)
                {
                    // A scene loaded this way is only available from the next frame, hence the
                    // yield before its root objects are searched.
                    SceneManager.LoadScene("ExploreAnimation", LoadSceneMode.Additive);
                    torchScene = SceneManager.GetSceneByName("ExploreAnimation");
                }

                yield return null;

                // First throws if the scene has no root object with this name.
                var animationController = torchScene.GetRootGameObjects().First(g => g.name == "ExploreAnimationController").GetComponent<ExploreAnimationController>();

                // Faster sound variants match faster animation speeds: a factor of 2.0 picks
                // TorchWaveFast, 3.0 TorchWaveFaster, 0.5 TorchWaveSlow and 1.0 the plain
                // TorchWave.
                if (GameConstants.AnimationSpeedFactor >= 2.5f)
                {
                    torchEffect = EffectsHelper.PlayEffect("TorchWaveFaster");
                }
                else if (GameConstants.AnimationSpeedFactor >= 1.5f)
                {
                    torchEffect = EffectsHelper.PlayEffect("TorchWaveFast");
                }
                else if (GameConstants.AnimationSpeedFactor <= 0.75f)
                {
                    torchEffect = EffectsHelper.PlayEffect("TorchWaveSlow");
                }
                else
                {
                    torchEffect = EffectsHelper.PlayEffect("TorchWave");
                }

                animationController.RunAnimation(action);

                yield return null;

                // Each foreach iteration captures its own door, so every tween callback destroys
                // the copy it faded.
                foreach (var door in tempDoors)
                {
                    door.DoorImage.DOFade(0, GameConstants.FadeDuration).OnComplete(() => Destroy(door.gameObject));
                }

                // Waits for the torch animation's length, scaled by GetAnimationDuration.
                yield return new WaitForSeconds(GameConstants.GetAnimationDuration(animationController.AnimationDuration));
            }
            else
			{
                // Without the animation the deck is still decremented once per explored door,
                // keeping the hourglass count the same as in the animated path.
                for (var i = 0; i < DoorViews.Length; i++)
                {
                    var card = action.GameController.DoorArea.CardControllers.ElementAtOrDefault(i);

                    if (card != null && action.DoorsExplored.Contains(card.ToEncounter()))
                    {
                        HourglassView.DecrementDeck();
                    }
                }
            }

            // Redraws the slots from the door area after either branch.
            ConfigureWithGame(action.GameController);

            if (showAnimation)
            {
                yield return null;

                // Unloaded a frame after the slots are redrawn; a torch sound still playing is
                // faded over 0.3 seconds rather than cut.
                SceneManager.UnloadSceneAsync("ExploreAnimation");

                if (torchEffect != null && torchEffect.IsPlaying())
                {
                    torchEffect.FadeOut(0.3f);
                }
            }
        }

        public void ExploreClicked()
        {
            // Cleared after the call so that one explore activation is answered once; later clicks
            // do nothing until the next ConfigureWithExploreActivation.
            if (_exploreCompletionHandler != null)
            {
                _exploreCompletionHandler();
                _exploreCompletionHandler = null;
            }
        }

        /// <summary>
        /// Also disables the button and hides the door indicators until the next explore activation.
        /// </summary>
        public void Deactivate(ExploreActivation activation)
        {
            _exploreCompletionHandler = null;
            ExploreButton.interactable = false;

            foreach (var indicator in ExploreButtonIndicators)
            {
                indicator.SetActive(false);
            }
        }

        public void ConfigureWithSelectCardActivation(SelectCardActivation activation, Action<CardController> completionHandler)
        {
            _selectCardCompletionHandler = completionHandler;
            ConfigureWithGame(activation.GameController);
            UpdateActivationEnabled(activation);
        }

        public void Deactivate(SelectCardActivation activation)
        {
            _selectCardCompletionHandler = null;

            foreach (var view in DoorViews)
            {
                view.Button.interactable = false;
            }
        }

        public void UpdateActivationEnabled(SelectCardActivation activation)
        {
            foreach (var view in DoorViews)
            {
                view.Button.interactable = activation.IsEnabled;
            }
        }

        public void DoorClicked(DoorView view)
        {
            if (_selectCardCompletionHandler != null)
            {
                _selectCardCompletionHandler(view.Card);
            }
        }

        public IEnumerator AnimateOpenDoorAction(OpenDoorAction action)
        {
            // The encounter panel is configured for a single hero without animation whether or not
            // any animation plays.
            EncounterPanel.ConfigureWithCard(action.DoorBeingOpened, action.GameController.DungeonCardController);
            EncounterPanel.ConfigureForHeroes(1, false);

            bool showAnimation = PlayerPrefsX.GetBool("ShowOpenDoorAnimation", defaultValue:true);

            // The door animation runs only while this panel is visible and the encounter panel is
            // not; otherwise only the configuration above takes effect.
            if (gameObject.activeSelf && !EncounterPanel.gameObject.activeSelf)
            {
                if (showAnimation)
                {
                    // Foes and perils use different animation scenes, loaded additively if not
                    // already loaded.
                    var sceneName = action.DoorBeingOpened.IsFoe ? "OpenDoorFoeAnimation" : "OpenDoorPerilAnimation";
                    var doorScene = SceneManager.GetSceneByName(sceneName);
                    if (!doorScene.isLoaded)
                    {
                        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
                        doorScene = SceneManager.GetSceneByName(sceneName);
                    }

                    yield return null; // b/c the scene manager is awful.

                    var animationController = doorScene.GetRootGameObjects().First(g => g.name == "EncounterAnimationController").GetComponent<EncounterAnimationController>();

                    var doorEffect = EffectsHelper.PlayEffect("DoorOpen");
                    var footstepsEffect = EffectsHelper.PlayEffect("Footsteps", true, 1f, GameConstants.GetAnimationDuration(0.2f));
                    
                    // The camera first renders into the chosen door's screen rectangle so the
                    // animation seems to start inside that slot; First throws if no slot holds the
                    // card.
                    var doorView = DoorViews.First(d => d.Card == action.DoorBeingOpened);
                    var doorRect = UICamera.RectTransformToScreenSpace(doorView.GetComponent<RectTransform>());
                    animationController.Camera.pixelRect = doorRect;

                    animationController.RunAnimation(action);

                    yield return new WaitForSeconds(GameConstants.GetAnimationDuration(0.2f));

                    // This expands the camera out to take over the whole screen.
                    var gridRect = UICamera.RectTransformToScreenSpace(DoorGridBackground.GetComponent<RectTransform>());
                    var viewportDuration = GameConstants.GetAnimationDuration(DoorViewportAnimationDuration);
                    animationController.Camera.DOPixelRect(gridRect, viewportDuration);
                    // This panel's canvas fades over the same duration as the viewport grows, so
                    // the door grid gives way to the animation.
                    CanvasGroup.DOFade(0, viewportDuration);

                    yield return new WaitForSeconds(viewportDuration);
                    if (doorEffect != null)
                    {
                        doorEffect.FadeOut(GameConstants.GetAnimationDuration(1));
                    }

                    if (footstepsEffect != null)
                    {
                        footstepsEffect.FadeOut(GameConstants.GetAnimationDuration(2));
                    }

                    // Time left before the challenge sound and the hold; for example a scaled
                    // animation of 4 s, a hold of 1 s and a viewport step of 0.5 s wait 2.5 s.
                    var arrivalTime = GameConstants.GetAnimationDuration(animationController.AnimationDuration)
                               - GameConstants.OpenDoorHoldImageDuration
                               - viewportDuration;

                    yield return new WaitForSeconds(arrivalTime);

                    // Doors without a challenge controller play no challenge sound.
                    if (action.DoorBeingOpened.ChallengeController != null)
                    {
                        var challengeName = action.DoorBeingOpened.ChallengeController.Identifier;
                        EffectsHelper.PlayEffect($"Challenge-{challengeName}");
                    }

                    yield return new WaitForSeconds(GameConstants.OpenDoorHoldImageDuration);

                    var moveDuration = GameConstants.OpenDoorImageMoveDuration;
                    var imageRect = UICamera.RectTransformToScreenSpace(EncounterPanel.CardView.CardImage.GetComponent<RectTransform>());
                    // The camera shrinks onto the encounter card image's screen rectangle, lining
                    // the animation up with where the card will appear.
                    animationController.Camera.DOPixelRect(imageRect, moveDuration);

                    yield return new WaitForSeconds(moveDuration);

                    EncounterPanel.gameObject.SetActive(true);
                    var encounterGroup = EncounterPanel.GetComponent<CanvasGroup>();
                    // Shown at zero alpha so it can fade in during the crossfade below.
                    encounterGroup.alpha = 0;

                    // One frame is rendered into DoorRenderTexture at full viewport before the
                    // camera is disabled and detached and the scene is cleaned up and unloaded.
                    animationController.Camera.targetTexture = DoorRenderTexture;
                    animationController.Camera.rect = new Rect(0, 0, 1, 1);
                    animationController.Camera.Render();
                    animationController.Camera.enabled = false;
                    animationController.Camera.targetTexture = null;

                    animationController.Cleanup();

                    SceneManager.UnloadSceneAsync(sceneName);

                    DoorRawImage.gameObject.SetActive(true);
                    DoorRawImage.color = Color.white;

                    // The raw image fades out while the encounter panel fades in over the same
                    // move duration.
                    DoorRawImage.DOFade(0, moveDuration);
                    encounterGroup.DOFade(1, moveDuration);

                    yield return new WaitForSeconds(moveDuration);

                    // Hiding this panel before restoring its alpha and the dungeon heading's alpha
                    // leaves them opaque for the next time it is shown.
                    gameObject.SetActive(false);
                    CanvasGroup.alpha = 1;
                    DungeonCardPanel.TitleHeading.GetComponent<CanvasGroup>().alpha = 1;
                }
                else
                {
                    // Without the animation the panels swap at once.
                    EffectsHelper.PlayEffect("DoorOpenShort");
                    EncounterPanel.gameObject.SetActive(true);
                    gameObject.SetActive(false);

                    if (action.DoorBeingOpened.ChallengeController != null)
                    {
                        var challengeName = action.DoorBeingOpened.ChallengeController.Identifier;
                        EffectsHelper.PlayEffect($"Challenge-{challengeName}", true, 1f, 1f);
                    }
                }
            }
        }
    }
}
