/*
 * Shows a skill, potion or effect controller. While an activation is set, a click completes that
 * activation; a skill with a cost die type first pays with the lowest rolled die of that type from
 * the observed box hero's pool. It also builds choice buttons for effect selections and lays out
 * dice stored on a heroic feat. ConfigureWithActivation reuses whatever box was observed earlier,
 * and CancelActivation clears the activation but keeps the observed box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A skill, potion or heroic feat: its title, text and cost. While its activation is shown,
    /// clicking it uses it, paying with the lowest die of its cost type from the observed dice
    /// box; an effect's choices appear as buttons on it.
    /// </summary>
    public class SkillView : MonoBehaviour
    {
        public TextMeshProUGUI TitleLabel;
        public TextMeshProUGUI BodyLabel;
        public TextMeshProUGUI MagicCostLabel;
        public Image SquiggleImage;
        public Image MagicCostImage;
        public Image HighlightImage;
        public Button Button;
        public Canvas Canvas;
        public ShowFullCard ShowFullCard;
        public RectTransform ChoiceParent;
        public SelectEffectButton SelectEffectButtonPrefab;
        public float StoredDieScale = 0.5f;

        private Activation _activation;
        private Action _activationDone;
        /// <summary>
        /// Set when an enabled activation comes with a box, or by ObserveDiceBox; it is the pool a
        /// skill's cost is paid from.
        /// </summary>
        private DiceBox _observedDiceBox;
        private List<SelectEffectButton> _choiceButtons = new List<SelectEffectButton>();

        public BaseController Controller { get; private set; }
        public bool PreventRefreshing { get; set; }

        public void Configure(BaseController controller, bool showAvailability = false)
        {
            Controller = controller;
            RefreshText();
            SetHighlighted(false);
            // A freshly configured view is clickable only when asked to show availability and an
            // enabled activation is already held.
            Button.interactable = showAvailability && _activation?.IsEnabled == true;
        }

        /// <summary>
        /// A view without a controller, such as a basic skill not yet chosen, is blank.
        /// </summary>
        public void RefreshText()
        {
            // While PreventRefreshing is set, the current text is kept.
            if (PreventRefreshing)
            {
                return;
            }
            if (Controller == null)
            {
                TitleLabel.text = BodyLabel.text = MagicCostLabel.text = "";
                return;
            }
            // The effect is tried in order: the controller itself as an effect, then a skill's
            // effect, then a potion's effect.
            EffectController effect = Controller as EffectController ?? (Controller as SkillController)?.EffectController ?? (Controller as PotionController)?.EffectController;
            TitleLabel.text = (Controller as SkillController)?.Title ?? (Controller as PotionController)?.Title ?? effect.Title;
            BodyLabel.text = effect.ToOutputString().ReplaceTemplates();
            // Only skills show a cost; potions and effects get an empty cost label.
            MagicCostLabel.text = (Controller as SkillController)?.CostDieType?.ToString() ?? "";
        }

        public void ConfigureWithActivation(Activation activation, Action done)
        {
            _activation = activation;
            _activationDone = done;
            // Passes the box already observed, so enabling keeps the current box.
            SetActivationEnabled(activation, activation.IsEnabled, _observedDiceBox);
        }

        public void CancelActivation(Activation activation)
        {
            _activation = null;
            _activationDone = null;
            SetHighlighted(false);
            Button.interactable = false;
        }

        /// <summary>
        /// An enabled skill pays from the dice box given, also when it is enabled after it was shown.
        /// </summary>
        public void SetActivationEnabled(Activation activation, bool enabled, DiceBox box)
        {
            SetHighlighted(enabled);
            Button.interactable = enabled;
            // Disabling, or passing a null box, leaves the observed box as it was.
            if (enabled && box != null)
            {
                ObserveDiceBox(box);
            }
        }

        public void ObserveDiceBox(DiceBox box) => _observedDiceBox = box;
        /// <summary>
        /// Clears the observed box whichever box is passed.
        /// </summary>
        public void StopObservingDiceBox(DiceBox box) => _observedDiceBox = null;

        public void Clicked()
        {
            if (_activation is SkillActivation skill && skill.SkillController.CostDieType != null)
            {
                // For example, rolled dice of the cost type showing 4, 1 and 3 pay with the 1.
                Die payment = _observedDiceBox?.Hero.DicePool.Dice.Where(d => d.HasCurrentValue && d.DieType == skill.SkillController.CostDieType).OrderBy(d => d.CurrentValue).FirstOrDefault();
                // With no matching rolled die, or no observed box, the click does nothing and the
                // activation stays set.
                if (payment == null)
                {
                    return;
                }
                skill.GiveInfo(payment);
            }
            // Activations other than a skill with a cost proceed directly.
            _activationDone?.Invoke();
        }

        public void ConfigureWithSelectEffectActivation(SelectEffectActivation activation, Action<EffectChoice> chosen)
        {
            // Old choice buttons are removed first, so reconfiguring never stacks them.
            CancelSelectEffectActivation();
            foreach (EffectChoice choice in activation.EffectChoices)
            {
                SelectEffectButton button = Instantiate(SelectEffectButtonPrefab, ChoiceParent);
                button.gameObject.SetActive(true);
                // Each button is named after its choice index.
                button.name = "Choice" + choice.ChoiceIndex;
                button.Configure(choice, chosen);
                _choiceButtons.Add(button);
            }
            UpdateSelectEffectActivationEnabled(activation);
        }

        public void CancelSelectEffectActivation()
        {
            // Unity's Destroy takes effect at the end of the frame, but the list is emptied at
            // once.
            _choiceButtons.ForEach(b => Destroy(b.gameObject));
            _choiceButtons.Clear();
        }

        public void UpdateSelectEffectActivationEnabled(SelectEffectActivation activation) => _choiceButtons.ForEach(b => b.Button.interactable = activation.IsEnabled);

        public void SetHighlighted(bool highlighted) => HighlightImage.gameObject.SetActive(highlighted);
        /// <summary>
        /// Keeps the current height and sets only the width.
        /// </summary>
        public void SetWidth(float width) => GetComponent<RectTransform>().sizeDelta = new Vector2(width, GetComponent<RectTransform>().sizeDelta.y);
        public void ShowFullSize() => transform.localScale = Vector3.one * 1.5f;
        public void HideFullSize() => transform.localScale = Vector3.one;

        /// <summary>
        /// Dice stored on a heroic feat lie in a row on it.
        /// </summary>
        public Vector3 GetStoredDieLocation(Die die, DiceBox box) => new Vector3(box.Hero.HeroicFeatStorage.Dice.IndexOf(die) * 30, 0, 0);

        /// <summary>
        /// Places each stored die that has a view 30 units apart by its index; for example, the
        /// third stored die goes to x = 60. Dice without a view are skipped.
        /// </summary>
        public void RepositionStoredDice(DiceBox box)
        {
            foreach (Die die in box.Hero.HeroicFeatStorage.Dice)
            {
                DiceMaster.Dice view = box.FindDie(die);
                if (view != null)
                {
                    view.transform.localPosition = GetStoredDieLocation(die, box);
                }
            }
        }
    }
}
