using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Base of the components at the root of a screen.
    /// </summary>
    public class ViewController : MonoBehaviour
    {
    }
}
