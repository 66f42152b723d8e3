/*
 * Omen asset whose Initialize resets the used flag, spawns the Bottled Aurora canvas bound to the
 * main camera, and registers itself with the misc omen handler so BottledAuroraOmenAction can be
 * called later. That action plays feedback, raises the event that shows the canvas, and marks the
 * omen used. OmenRemoved destroys the spawned canvas and clears the registration. The description
 * puts a localized end-of-draw-phase phrase in front of the base text.
 */
using GalreNia.Events;
using GalreNia.Variables;
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BottledAuroraOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/BottledAurora Omen Data")]
    public class BottledAuroraOmenData : OmenData
    {
        private const string atTheEndOfDrawPhaseID = "AtTheEndOfDrawPhase";

        [Header("Multiverse Cube")]
        [SerializeField] private GameObject bottledAuroraOmenCanvasPrefab = default;
        [SerializeField] private VoidEvent OnShowBottledAuroraCanvas = default;
        [SerializeField] private CameraReference mainCameraReference = default;

        [NonSerialized] private GameObject bottledAuroraOmenCanvasGameObject = default;
        [NonSerialized] private OmenInstance omenInstance = default;

        public override void Initialize(OmenInstance omenInstance)
        {
            // Reset on each Initialize so a fresh setup starts unused.
            AlreadyUsed = false;

            bottledAuroraOmenCanvasGameObject = Instantiate(bottledAuroraOmenCanvasPrefab);
            // Sets the camera the spawned canvas renders with, taken from the shared main camera
            // reference.
            bottledAuroraOmenCanvasGameObject.GetComponent<Canvas>().worldCamera = mainCameraReference.value;

            ReferenceSingleton<MiscOmensHandler>.Instance.BottledAuroraOmenData = this;

            // Stored so the parameterless BottledAuroraOmenAction can play feedback on it.
            this.omenInstance = omenInstance;
        }

        public void BottledAuroraOmenAction()
        {
            omenInstance.ActivateOmenFeedback();
            OnShowBottledAuroraCanvas.Raise();
            AlreadyUsed = true;
        }

        public override void OmenRemoved()
        {
            Destroy(bottledAuroraOmenCanvasGameObject);
            // Cleared so no reference to the destroyed canvas remains.
            bottledAuroraOmenCanvasGameObject = null;
            ReferenceSingleton<MiscOmensHandler>.Instance.BottledAuroraOmenData = null;
        }

        public override string OmenConvertedDescription()
        {
            // Result is the phrase, then a localized space, then the base description.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(atTheEndOfDrawPhaseID) + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + base.OmenConvertedDescription();
        }
    }
}
