/*
 * Base panel for fights that switches the dice widgets and the enemy panel's position between one-
 * and two-hero layouts, and removes placed dice from every challenge box beneath it.
 */
using DG.Tweening;
using Handelabra.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    public class FightPanel : MonoBehaviour
    {
        // Inspector fields.
        public GameObject[] DiceElements1P;
        public GameObject[] DiceElements2P;
        public RectTransform EnemyPanel;
        public Button ReturnDiceButton;
        public float EnemyPanel1POffset = -35;
        public float EnemyPanel2POffset = -210;

        public void ConfigureForHeroes(int numHeroes, bool animated)
        {
            Debug.Log($"ConfigureForHeroes: {numHeroes}");
            // Any count above one uses the two-hero layout; for example 2 heroes shows
            // DiceElements2P, hides DiceElements1P and targets EnemyPanel2POffset, -210 by
            // default.
            var is2P = numHeroes > 1;

            foreach (var element in DiceElements1P)
            {
                element.SetActive(!is2P);
            }

            foreach (var element in DiceElements2P)
            {
                element.SetActive(is2P);
            }

            var offsetMax = EnemyPanel.offsetMax;
            offsetMax.y = is2P ? EnemyPanel2POffset : EnemyPanel1POffset;

            // Animated calls tween the anchored y position over PanelSizeChangeDuration; otherwise
            // the top offset is set at once.
            if (animated)
            {
                EnemyPanel.DOAnchorPosY(offsetMax.y, GameConstants.PanelSizeChangeDuration);
            }
            else
            {
                EnemyPanel.offsetMax = offsetMax;
            }
        }

        /// <summary>
        /// Takes every die that the player placed in this panel's challenge boxes, in this encounter
        /// or boss round, back to its pool, one removal of its box at a time.
        /// </summary>
        public void ReturnDiceClicked()
        {
            foreach (ChallengeBoxView boxView in GetComponentsInChildren<ChallengeBoxView>())
            {
                // The count is read once, so RemoveDie is called as many times as the box held
                // dice at the start, for example three calls for three dice.
                for (int count = boxView.Box.NumberOfDice; count > 0; count--)
                {
                    boxView.RemoveDie();
                }
            }
        }

        private void OnDisable()
        {
            // Hides the return button whenever the panel is disabled.
            ReturnDiceButton.gameObject.SetActive(false);
        }
    }
}
