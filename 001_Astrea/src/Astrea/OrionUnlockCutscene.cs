/*
 * Plays the scene where Orion is freed from the crystal and unlocked. Start sets up Orion's
 * dialogue and hides Orion, his shadow, the rune circles and the cast circle;
 * StartOrionCrystalRemoveAnimation fades them in while fading out the crystal, then starts the
 * next dialogue. The two dialogue-ended methods then play the orb tween with its sound and finally
 * stop the music and show the character-unlocked panel. All fades share fadeInCircleDuration and
 * fadeInCircleCurve.
 */
using FMODUnity;
using GalreNia;
using Spine.Unity;
using UnityEngine;

namespace Astrea
{
    public class OrionUnlockCutscene : MonoBehaviour
    {
        [Header("Orion Fade In Animation")]
        [SerializeField] private float fadeInCircleDuration = 0f;
        [SerializeField] private AnimationCurve fadeInCircleCurve = null;

        [Header("Orion Skeleton Components")]
        [SerializeField] private MeshRenderer orionSpineMeshRenderer = null;
        [SerializeField] private SpriteRenderer shadowSpriteRenderer = null;

        [Header("Orion Runic Circle Components")]
        [SerializeField] private SpriteRenderer[] circleSpriteRenderers = null;
        [SerializeField] private SpriteRenderer castCircle = null;

        [Header("Crystallized Orion Components")]
        [SerializeField] private SpriteRenderer crystallizedOrion = null;
        [SerializeField] private UnitDialogue orionUnitDialogue = null;

        [Header("Orion Unlock VFX")]
        [SerializeField] private GameObject orionDecrystallyzingVFX = null;

        [Header("Karmic Orb Component")]
        [SerializeField] private Transform karmicOrbTransform = null;
        [SerializeField] private Transform orbsHolder = null;

        [Header("Orion Unlocked UI Animation")]
        [SerializeField] private UnlockablesPanel unlockablesPanel = null;
        [SerializeField] private Character orionCharacter = null;

        [Header("Dialogue Handler")]
        [SerializeField] private DialogueHandler dialogueHandler = null;

        [Header("First Dialogue Ended")]
        [SerializeField] private DG.Tweening.DOTweenAnimation karmicOrbInstanceMoveToOrion = null;
        [SerializeField] private FMODUnity.EventReference orionReceivingLastOrbAndDecrystallyzingSFX;
        [SerializeField] private float delayToPlayOrionReceivingLastOrbAndDecrystallyzingSFX = 0.1f;

        /// <summary>
        /// Block for the Spine mesh renderer, created in Start and reused by the fade-in, so Start
        /// must run before StartOrionCrystalRemoveAnimation.
        /// </summary>
        private MaterialPropertyBlock materialPropertyBlock = null;

        private void Start()
        {
            // Initialize Orion Unit Dialogue
            orionUnitDialogue.Initialize(orionCharacter);

            // Hide Orion and Monoliths
            materialPropertyBlock = new MaterialPropertyBlock();

            orionSpineMeshRenderer.SetAlpha(0f, materialPropertyBlock);
            shadowSpriteRenderer.SetAlpha(0f);
            for (int i = 0; i < circleSpriteRenderers.Length; i++)
            {
                // Each circle renderer gets its own block and is hidden through the "_SpriteAlpha"
                // float rather than its color alpha.
                MaterialPropertyBlock materialPropertyBlockTemp = new MaterialPropertyBlock();
                circleSpriteRenderers[i].SetRendererFloat(materialPropertyBlockTemp, "_SpriteAlpha", 0f);
            }
            castCircle.SetAlpha(0f);
        }

        public void StartOrionCrystalRemoveAnimation()
        {
            // Play VFX
            orionDecrystallyzingVFX.SetActive(true);

            // Orion Appear
            ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(orionSpineMeshRenderer.FadeSprite(materialPropertyBlock, 1f, fadeInCircleDuration, fadeInCircleCurve));
            // These fades run on the shared CoroutineHandler, so they keep running even if this
            // component is disabled.
            ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(shadowSpriteRenderer.FadeSprite(1f, fadeInCircleDuration, fadeInCircleCurve));

            // Monoliths Appear
            for (int i = 0; i < circleSpriteRenderers.Length; i++)
            {
                MaterialPropertyBlock materialPropertyBlockTemp = new MaterialPropertyBlock();
                // The circle tweens run on this component instead, so they stop if its GameObject
                // is disabled or destroyed.
                StartCoroutine(circleSpriteRenderers[i].TweenFadeRendererFloat(materialPropertyBlockTemp, "_SpriteAlpha", 0f, 1f, fadeInCircleDuration, fadeInCircleCurve));
            }

            // Cast Circle Appear
            MaterialPropertyBlock materialPropertyBlockTemp2 = new MaterialPropertyBlock();
            ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(castCircle.FadeSprite(1f, fadeInCircleDuration, fadeInCircleCurve));

            // Hide Crystallized Orion
            ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(crystallizedOrion.FadeSprite(0f, fadeInCircleDuration, fadeInCircleCurve));

            // Moves the karmic orb under the orbs holder before the dialogue and tween that
            // follow.
            karmicOrbTransform.SetParent(orbsHolder);

            // Invoke Dialogue
            InvokeAlternatives.Invoke(this, fadeInCircleDuration + 2f, delegate
            {
                dialogueHandler.UnlockAndPlayNextDialogue();
            });
        }

        public void FirstDialogueSequenceEnded()
        {
            // Play DO TWEEN
            karmicOrbInstanceMoveToOrion.DOPlay();

            // The sound is delayed after the tween starts, 0.1 s by default.
            InvokeAlternatives.Invoke(this, delayToPlayOrionReceivingLastOrbAndDecrystallyzingSFX, delegate
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(orionReceivingLastOrbAndDecrystallyzingSFX);
            });
        }

        /// <summary>
        /// Stops the background music before the unlock panel slides in.
        /// </summary>
        public void SecondDialogueSequenceEnded()
        {
            BackgroundMusic.instance.OnStopCurrentBGM();

            // Character Unlock UI Slide In
            unlockablesPanel.InitializeCharacterUnlockedOnly(orionCharacter);
        }
    }
}
