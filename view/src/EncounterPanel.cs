/*
 * Shows an encounter card beside the dungeon card and, during an enter-room-or-flee choice, a
 * panel whose two buttons report the player's answer through a stored callback.
 * ConfigureWithActivation stores that callback and shows the panel, Deactivate drops it, and the
 * button handlers invoke it with true to enter or false to flee. ConfigureWithCard hides the
 * choice panel again, and AnimateEnterRoomAction relies on that when it shows the panel once more
 * only to fade it out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    public class EncounterPanel : FightPanel
    {
		// Inspector Fields.
		public EncounterCardView CardView;
		public DungeonCardView DungeonCardView;
		public RectTransform EnterRoomOrFleePanel;
		public Button EnterRoomButton;
		public Button FleeButton;
		public TextMeshProUGUI SkillOrPotionLabel;
		public LootItemWarning ItemWarning;
		public LootSkillWarning SkillWarning;
        public Vector2 PotionSkillViewSize;
        public ConsequencesPanel ConsequencesPanel;

        // Fields.
        [NonSerialized] private Action<bool> _enterRoomOrFleeCompletionHandler;

		public void ConfigureWithCard(EncounterCardController card, DungeonCardController dungeonCard)
		{
			CardView.Configure(card, true);
            // Stays null unless the card is a peril with a current option; in that case the
            // dungeon card is given that option's die type.
            DieType? dieType = null;
            if (card.IsPeril && card.PerilController.CurrentPerilOptionController != null)
            {
                dieType = card.PerilController.CurrentPerilOptionController.ChallengeBoxController.DieType;
            }
			DungeonCardView.Configure(dungeonCard, true, card.EncounterType, dieType);
			
			EnterRoomOrFleePanel.gameObject.SetActive(false);
            ConsequencesPanel.Configure(card.GameController);
		}

		public void ConfigureWithActivation(EnterRoomOrFleeActivation activation, Action<bool> completionHandler)
        {
			CardView.Configure(activation.RoomToEnter, true);
			DungeonCardView.Configure(activation.GameController.DungeonCardController, true, activation.RoomToEnter.EncounterType, null);
			SkillOrPotionLabel.text = activation.RoomToEnter.HasSkillReward ? "Skill" : "Potion";

			EnterRoomOrFleePanel.gameObject.SetActive(true);

			_enterRoomOrFleeCompletionHandler = completionHandler;

			ConsequencesPanel.Configure(activation.GameController);
			ItemWarning.Configure(activation.GameController);
			SkillWarning.Configure(activation.RoomToEnter);
			UpdateActivationEnabled(activation);

			// Rooms without a skill reward are labelled Potion, and the first skill view is
			// resized to PotionSkillViewSize; First throws if CardView has no skill views.
			if (!activation.RoomToEnter.HasSkillReward)
			{
				var potionSkillView = CardView.SkillViews.First();
				potionSkillView.GetComponent<RectTransform>().sizeDelta = PotionSkillViewSize;
			}
		}

		public void Deactivate(EnterRoomOrFleeActivation activation)
		{
			_enterRoomOrFleeCompletionHandler = null;
		}

        public void UpdateActivationEnabled(EnterRoomOrFleeActivation activation)
        {
            EnterRoomButton.interactable = activation.IsEnabled;
            FleeButton.interactable = activation.IsEnabled;
        }

        public void EnterRoomClicked()
        {
            // The null-conditional call makes a click after Deactivate do nothing.
            _enterRoomOrFleeCompletionHandler?.Invoke(true);
        }

        public void FleeClicked()
        {
            _enterRoomOrFleeCompletionHandler?.Invoke(false);
        }

        public ChallengeBoxView FindChallengeBoxView(ChallengeBoxController box)
        {
            ChallengeBoxView boxView = null;

            // First, check the card view.
            boxView = CardView.ChallengeView.FindChallengeBoxView(box);

            // If we didn't find it in the main view, check the second card.
            if (boxView == null)
            {
                boxView = DungeonCardView.ChallengeView.FindChallengeBoxView(box);
            }

            // Null when neither the encounter card nor the dungeon card holds a view for the box.
            return boxView;
        }

        public IEnumerator AnimateEnterRoomAction(EnterRoomAction action)
        {
            EffectsHelper.PlayEffect("Transition-EnterRoom");

            // Play music now so that it can start fading in during the animation.
            string musicID = action.GameController.DungeonCardController.Identifier + "-Encounter";
            MusicHelper.EnsureMusicIsPlaying(musicID);

            // The fade only runs when the choice panel was on screen; otherwise the card and the
            // hero layout switch at once.
            if (EnterRoomOrFleePanel.gameObject.activeSelf)
            {
                ConfigureWithCard(action.RoomBeingEntered, action.GameController.DungeonCardController);
                ConfigureForHeroes(action.GameController.NumberOfHeroes, true);
                
                // ConfigureWithCard has just hidden the panel, so it is shown again to be faded
                // out over FadeDuration.
                EnterRoomOrFleePanel.gameObject.SetActive(true);
                var canvasGroup = EnterRoomOrFleePanel.GetComponent<CanvasGroup>();
                canvasGroup.DOFade(0, GameConstants.FadeDuration);

                yield return new WaitForSeconds(GameConstants.FadeDuration);

                EnterRoomOrFleePanel.gameObject.SetActive(false);
                // Restoring full alpha after hiding lets the next ConfigureWithActivation show the
                // panel opaque.
                canvasGroup.alpha = 1;
            }
            else
            {
                ConfigureWithCard(action.RoomBeingEntered, action.GameController.DungeonCardController);
                ConfigureForHeroes(action.GameController.NumberOfHeroes, false);
            }
        }
    }
}
