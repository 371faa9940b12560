using UnityEngine.Events;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A toggle that also answers a double click.
    /// </summary>
    public class DoubleClickToggle : Toggle
    {
        public UnityEvent OnDoubleClick = new UnityEvent();

        public void DoubleClick()
        {
            OnDoubleClick.Invoke();
        }
    }
}
