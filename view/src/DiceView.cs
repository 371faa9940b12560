using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The three-dimensional view in which the dice roll.
    /// </summary>
    public class DiceView : MonoBehaviour
    {
    }
}
