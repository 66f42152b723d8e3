/*
 * Switches which scene objects are visible as the Astrea encounter moves through its stages: the
 * cave, the first phase, the second phase, a purified cutscene and the purified state. Each public
 * method is a handler, likely raised by events, that only toggles active states. The first phase
 * keeps a shared group of objects on that the second phase relies on, so the phase handlers assume
 * they run in order.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    public class AstreasHeartScenario : MonoBehaviour
    {
        [Header("Sprites")]
        [SerializeField]
        private GameObject[] caveGameObjects;
        /// <summary>
        /// Stays active across both phases; only the first-phase handler turns it on.
        /// </summary>
        [SerializeField]
        private GameObject[] astreaFirstAndSecondPhaseGameObjects;
        [SerializeField]
        private GameObject[] astreaFirstPhaseGameObjects;
        [SerializeField]
        private GameObject[] astreaSecondPhaseGameObjects;

        [Header("Purified and Cutscene")]
        [SerializeField]
        private GameObject astreaPurifiedGameObject;
        [SerializeField]
        private GameObject astreaPurifiedCutsceneGameObject;
        [SerializeField]
        private GameObject rotatedObjectsPivot;

        /// <summary>
        /// Hides the cave and shows both the shared objects and the first-phase set.
        /// </summary>
        public void OnChangeToAstreaFirstPhaseScenario()
        {
            // Set the visiblity of it's objects.
            caveGameObjects.InteractThroughItems((go) => { go.SetActive(false); });
            astreaFirstAndSecondPhaseGameObjects.InteractThroughItems((go) => { go.SetActive(true); });
            astreaFirstPhaseGameObjects.InteractThroughItems((go) => { go.SetActive(true); });
        }

        /// <summary>
        /// Swaps the first-phase set for the second one and leaves the shared objects and the cave
        /// as they are.
        /// </summary>
        public void OnChangeToAstreaSecondPhaseScenario()
        {
            // Set the visiblity of it's objects.
            astreaFirstPhaseGameObjects.InteractThroughItems((go) => { go.SetActive(false); });
            astreaSecondPhaseGameObjects.InteractThroughItems((go) => { go.SetActive(true); });
        }

        /// <summary>
        /// Hides the purified object and the rotated pivot while the cutscene object is shown.
        /// </summary>
        public void OnChangeToAstreaPurifiedCutsceneScenario()
        {
            // Set the visiblity of it's objects.
            astreaPurifiedGameObject.SetActive(false);
            rotatedObjectsPivot.SetActive(false);
            astreaPurifiedCutsceneGameObject.SetActive(true);
        }

        /// <summary>
        /// Reverses the cutscene handler, showing the purified object and pivot again and hiding
        /// the cutscene.
        /// </summary>
        public void OnChangeToAstreaPurifiedScenario()
        {
            // Set the visiblity of it's objects.
            astreaPurifiedGameObject.SetActive(true);
            rotatedObjectsPivot.SetActive(true);
            astreaPurifiedCutsceneGameObject.SetActive(false);
        }
    }
}
