using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The effect printed on a foe or the boss.
    /// </summary>
    public class FoeEffectView : MonoBehaviour
    {
        public TextMeshProUGUI Label;
    }
}
