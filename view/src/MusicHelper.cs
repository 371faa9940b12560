using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Starts a piece of music unless it is already playing; like sounds, music is written to the
    /// log.
    /// </summary>
    public static class MusicHelper
    {
        private static string _currentMusic;

        public static void EnsureMusicIsPlaying(string musicId)
        {
            if (_currentMusic != musicId)
            {
                _currentMusic = musicId;
                Debug.Log($"Music: {musicId}");
            }
        }
    }
}
