using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The three-dimensional view in which the dice roll; the host draws nothing.
    /// </summary>
    public class DiceView : MonoBehaviour
    {
    }
}
