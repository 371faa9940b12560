// Stand-in for the game engine's transforms (UnityEngine.Transform, RectTransform): a parent/child tree with positions, no rendering.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new();

        // The world position is the parent's plus the local one; scale and rotation do not enter it.
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 position { get => parent == null ? localPosition : parent.position + localPosition; set => localPosition = parent == null ? value : value - parent.position; }
        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n) => n.Split('/').Aggregate(this, (t, part) => t?.children.FirstOrDefault(c => c.name == part));

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var was = gameObject.activeInHierarchy;
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            if (was && !gameObject.activeInHierarchy)
            {
                Host.Deactivate(gameObject);
            }
            else if (!was && gameObject.activeInHierarchy)
            {
                Host.Activate(gameObject);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new(100, 100);
        public Vector2 offsetMax { get; set; }
        /// <summary>
        /// The rect comes from sizeDelta alone, centred on the transform; Unity's
        /// RectTransform.rect also depends on pivot and anchors, and it matches this only for a
        /// centred pivot with the anchors together.
        /// </summary>
        public Rect rect => new(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        // Bottom left, top left, top right, bottom right, around the position.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var p = position;
            var (w, h) = (sizeDelta.x / 2, sizeDelta.y / 2);
            fourCornersArray[0] = new(p.x - w, p.y - h, p.z);
            fourCornersArray[1] = new(p.x - w, p.y + h, p.z);
            fourCornersArray[2] = new(p.x + w, p.y + h, p.z);
            fourCornersArray[3] = new(p.x + w, p.y - h, p.z);
        }
    }
}
