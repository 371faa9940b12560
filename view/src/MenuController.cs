using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Moves between the screens: each screen is a scene of its own, and the new-game screen is
    /// the root, whichever screen was shown first.
    /// </summary>
    public static class MenuController
    {
        private static List<string> _stack = new List<string> { "NewGame" };

        public static void PushViewController(string name)
        {
            _stack.Add(name);
            SceneManager.LoadScene(name);
        }

        public static void PopToRootViewController()
        {
            _stack.RemoveRange(1, _stack.Count - 1);
            SceneManager.LoadScene(_stack[0]);
        }
    }
}
