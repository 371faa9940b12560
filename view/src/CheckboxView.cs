using Handelabra.OneDeckDungeon.Engine.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// One checkbox of a talent; it is marked through the talent, not clicked.
    /// </summary>
    public class CheckboxView : MonoBehaviour
    {
        public Toggle Toggle;

        public void Configure(Checkbox checkbox)
        {
            Toggle.isOn = checkbox.IsChecked;
            Toggle.interactable = false;
        }
    }
}
