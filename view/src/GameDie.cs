using Handelabra.OneDeckDungeon.Engine.Model;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The die a die view shows.
    /// </summary>
    public class GameDie : MonoBehaviour
    {
        public static GameDie DieBeingDragged;

        public MeshRenderer MeshRenderer;

        public Die Die { get; set; }
    }
}
