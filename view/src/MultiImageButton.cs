using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A button made of several images, such as a whole card view.
    /// </summary>
    public class MultiImageButton : Button
    {
    }
}
