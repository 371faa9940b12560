/*
 * Plays the encounter animation for a door being opened. It loads the monster material from
 * Resources, using the expansion and challenge identifiers, places it on the monster mesh, and
 * then speeds up and enables every animator. Cleanup undoes the material step, so it is paired
 * with an earlier RunAnimation.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    public class EncounterAnimationController : MonoBehaviour
    {
        public Camera Camera;
        public Animator[] Animators;
        public float AnimationDuration;
        public MeshRenderer MonsterMeshRenderer;

        Material _material;

        public void RunAnimation(OpenDoorAction action)
        {
            EncounterCardController encounterController = action.DoorBeingOpened;

            // Gives a path such as EncounterMaterials/<expansion>/<challenge identifier>, which is
            // resolved under a Resources folder.
            string materialPath = string.Format("EncounterMaterials/{0}/{1}", encounterController.ExpansionIdentifier, encounterController.ChallengeController.Identifier);
            Material material = Resources.Load<Material>(materialPath);
            MonsterMeshRenderer.material = material;
            // Keeps the loaded material so that Cleanup can unload it later.
            _material = material;

            foreach (Animator animator in Animators)
            {
                // Scales the animator's current speed by the global factor rather than setting a
                // fixed speed.
                animator.speed *= GameConstants.AnimationSpeedFactor;
                animator.enabled = true;
            }
        }

        public void Cleanup()
        {
            // Detaches the material from the renderer before unloading it, so the mesh holds no
            // reference to the unloaded asset.
            MonsterMeshRenderer.material = null;
            if (_material != null)
            {
                Resources.UnloadAsset(_material);
            }
            _material = null;
        }
    }
}
