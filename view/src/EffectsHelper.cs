using Handelabra.Unity;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Plays the sound effects of the screens. The host has no sound device, so a played effect
    /// is written to the log; the sound object returned plays on until it ends or is faded out.
    /// </summary>
    public static class EffectsHelper
    {
        public static AudioObject PlayEffect(string effectName, bool waitForLoad = false, float volume = 1f, float delay = 0f)
        {
            Debug.Log($"Sound: {effectName}");
            return new GameObject(effectName).AddComponent<AudioObject>();
        }
    }
}
