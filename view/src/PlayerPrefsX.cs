using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Settings kept in the game engine's preferences, with booleans stored as 0 and 1.
    /// </summary>
    public static class PlayerPrefsX
    {
        public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static void Save() => PlayerPrefs.Save();
    }
}
