// Stand-in for the game-engine helpers and the dice library that the screens import: a silent sound, a screen-rect helper, a die view and a namespace placeholder.
using System;
using System.Collections;
using UnityEngine;

namespace Handelabra.Unity
{
    // A sound being played: nothing is heard; it plays until faded out or its duration has passed, and then its object is gone.
    // A fade of a playing sound is written to the console.
    public class AudioObject : MonoBehaviour
    {
        public float Duration = 1;
        [NonSerialized] float startTime = Time.time, fadeEnd = float.MaxValue;

        public bool IsPlaying() => this != null && Time.time < Math.Min(startTime + Duration, fadeEnd);

        public void FadeOut(float seconds)
        {
            if (IsPlaying())
            {
                Debug.Log($"Sound: {name} fades out");
            }
            fadeEnd = Math.Min(fadeEnd, Time.time + seconds);
        }

        IEnumerator Start()
        {
            while (IsPlaying())
            {
                yield return null;
            }
            Destroy(gameObject);
        }
    }

    public static class CameraExtensions
    {
        // The transform's rect moved to its position.
        public static Rect RectTransformToScreenSpace(this Camera camera, RectTransform rt)
        {
            var (r, p) = (rt.rect, rt.position);
            return new Rect(p.x + r.x, p.y + r.y, r.width, r.height);
        }
    }
}

namespace DiceMaster
{
    // A die's view.
    public class Dice : MonoBehaviour
    {
    }
}

namespace Handelabra.Sentinels.Engine.Model
{
    // The namespace is only imported; nothing is taken from it.
    public sealed class Placeholder
    {
    }
}
