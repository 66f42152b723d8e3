/*
 * Drives the character selection screen, where avatar slot buttons report a pick through
 * ChooseCharacterButtonPressed. A pick sets the run's current character, rotates the old pooled
 * planet and mist out and a new planet in, and spawns the new mist after a delay. It then
 * reinitializes the Spine preview and swaps an optional pooled astrarium object under the preview
 * root. Finally it scales the preview up from zero and raises the lore panel and effects sequencer
 * events. The preview root's scale doubles as the open state: below 0.1 means closed, so the first
 * pick also fades in the planet panel. The back button shrinks the preview to zero and sends the
 * planet out.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using GalreNia.Events;

namespace Astrea
{
    public class CharacterSelectionScreen : MonoBehaviour
    {
        //Components
        [Header("Components")]
        [SerializeField] private CharacterAvatarSlot[] characterAvatarSlots;
        [SerializeField] private SkeletonAnimation previewSpineSkeleton;
        [SerializeField] private RectTransform previewSpineRoot;
        [SerializeField] private FadeCanvasGroup planetPanelFadeCanvasGroup;
        [SerializeField] private GameObject planetCharSelectionScreenPrefab;
        [SerializeField] private Transform planetCharSelectionScreenHolder;
        [SerializeField] private GameObject planetMistPrefab;
        [SerializeField] private Transform planetMistHolder;

        //Events
        [Header("Events")]
        [SerializeField] private VoidEvent OnInitializeCharacterLorePanel;
        [SerializeField] private VoidEvent OnCharSelectFXSequencerPlay;

        //Spine Scaling Animation        
        [Header("Spine Scaling Animation")]
        [SerializeField] private Ease tweenEase = Ease.OutBack;
        [SerializeField] private Ease backwardsTweenEase = Ease.InOutQuad;
        [SerializeField] private float tweenDuration = 0.75f;

        //Planet Animation
        [Header("Planet Animation")]
        [SerializeField] private float delayToShowPlanetPanel = 0.2f;
        [SerializeField] private float planetFadeOutDuration;
        [SerializeField] private float planetMovementDuration;
        [SerializeField] private float finalRotation = 226.8f;
        [SerializeField] private float leavingRotation;
        [SerializeField] private Ease planetLeavingTweenEase;
        [SerializeField] private float mistFadeOutDuration;
        [SerializeField] private float spawningRotation;
        [SerializeField] private Ease planetSpawningTweenEase;

        /// <summary>
        /// Current preview scale tween; killed before a new one starts so two scale tweens never
        /// run at once.
        /// </summary>
        private Tween tween;
        /// <summary>
        /// Pooled astrarium object under the preview root for the current character, or null; it is
        /// returned to the pool before the next one is taken.
        /// </summary>
        private GameObject charSelectionAstrariumInstance;

        /// <summary>
        /// Planet object currently shown; cleared as soon as it starts leaving, so a later call
        /// does not animate it out a second time.
        /// </summary>
        private GameObject currentPlanetCharSelectionScreen;

        private GameObject currentPlanetMist;
        /// <summary>
        /// Mist fade-in tween, nulled when it completes; killed when a new planet arrives.
        /// </summary>
        private Tween mistInTween;
        /// <summary>
        /// Pending delayed mist spawn, stopped if another character is chosen before it fires.
        /// </summary>
        private Coroutine delayDoShowMistCoroutine;
        /// <summary>
        /// Handle for the character's talking sound, passed by ref so the SFX handler can reuse or
        /// replace the instance.
        /// </summary>
        private FMOD.Studio.EventInstance characterTalkingEventInstance;

        void Start()
        {
            // Each avatar slot gets a reference back to this screen so its button can report the
            // pick.
            for (int i = 0; i < characterAvatarSlots.Length; i++)
            {
                characterAvatarSlots[i].Initialize(this);
            }
        }

        #region Button Press Functions

        public void ChooseCharacterButtonPressed(Character character)
        {
            // A near-zero preview scale means the screen is closed (first open, or after back), so
            // the planet panel fades in after delayToShowPlanetPanel.
            if (previewSpineRoot.localScale.x < 0.1f)
            {
                InvokeAlternatives.Invoke(this, delayToShowPlanetPanel, () => { planetPanelFadeCanvasGroup.Fade(true, null, tweenDuration); });
            }

            // Picking the same character while the screen is open does nothing; the full swap runs
            // only for a new character or when reopening.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter != character || previewSpineRoot.localScale.x < 0.1f)
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.SetCurrentCharacter(character);

                // The out animation is only needed while the preview is visible; after the back
                // button the old planet has already been sent out.
                if (previewSpineRoot.localScale.x > 0.1f)
                {
                    PlanetOutAnimation();
                }

                PlanetInAnimation(character);

                // Must follow SetCurrentCharacter, because InitializeSpineSkeleton and
                // PlayScalingAnimation read the character from run data rather than from the
                // parameter.
                InitializeSpineSkeleton();

                SpawnCharSelectionAstrariumPrefab(character);

                PlayScalingAnimation(false);

                // Raised after the character is set, so listeners read the new one.
                OnInitializeCharacterLorePanel.Raise();
                OnCharSelectFXSequencerPlay.Raise();

                ReferenceSingleton<SFXHandler>.Instance.PlayOneInstanceOnlySFX(ref characterTalkingEventInstance, character.CharacterSFXData.Talking);
            }
        }

        private void InitializeSpineSkeleton()
        {
            // Swaps the skeleton data and clears the old animation state before reinitializing, so
            // the previous character's tracks do not carry over.
            previewSpineSkeleton.skeletonDataAsset = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.AnimationData.SkeletonDataAsset;
            previewSpineSkeleton.ClearState();
            previewSpineSkeleton.Initialize(true);
        }

        private void PlanetOutAnimation()
        {
            if (currentPlanetCharSelectionScreen != null)
            {
                // A local copy is captured by the completion delegate, because the field is
                // cleared here and may be reassigned by PlanetInAnimation before the tween ends.
                GameObject oldPlanetCharSelectionScreen = currentPlanetCharSelectionScreen;
                currentPlanetCharSelectionScreen = null;

                TweenParams tweenParams;
                // Only the first tween stores the object to the pool on completion; the pivot
                // tween uses the same ease.
                tweenParams = new TweenParams().SetEase(planetLeavingTweenEase).OnComplete(delegate { ReferenceSingleton<PoolHandler>.Instance.StoreObject(oldPlanetCharSelectionScreen); });
                // The outer rect turns to leavingRotation while the pivot turns to its negative;
                // FastBeyond360 lets the outer turn go past a full circle instead of taking the
                // shortest path.
                oldPlanetCharSelectionScreen.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, leavingRotation), planetMovementDuration, RotateMode.FastBeyond360).SetAs(tweenParams); //SpriteParallax - PlanetRectTransform
                oldPlanetCharSelectionScreen.GetComponent<PlanetCharSelectionScreen>().PlanetPivotRectTransform.DOLocalRotate(new Vector3(0, 0, -leavingRotation), planetMovementDuration).SetEase(planetLeavingTweenEase); //Planet

                if (currentPlanetMist != null)
                {
                    GameObject oldPlanetMist = currentPlanetMist;
                    currentPlanetMist = null;

                    tweenParams = new TweenParams().SetEase(planetLeavingTweenEase).OnComplete(delegate { ReferenceSingleton<PoolHandler>.Instance.StoreObject(oldPlanetMist); });
                    // The mist fades to zero alpha and goes back to the pool on completion, as the
                    // planet does.
                    oldPlanetMist.GetComponent<PlanetMist>().MistImage.DOFade(0, mistFadeOutDuration).SetAs(tweenParams); //PlanetMistImage
                }
            }
        }

        private void PlanetInAnimation(Character character)
        {
            GameObject planetCharSelectionScreenGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(planetCharSelectionScreenPrefab.name, planetCharSelectionScreenHolder);

            PlanetCharSelectionScreen planetCharSelectionScreen = planetCharSelectionScreenGO.GetComponent<PlanetCharSelectionScreen>();
            planetCharSelectionScreen.Initialize(character);

            RectTransform planetRectTransform = planetCharSelectionScreenGO.GetComponent<RectTransform>();

            // The new planet starts at spawningRotation, with its pivot at the negative angle, and
            // tweens to finalRotation; with the default this ends at 226.8 degrees with the pivot
            // at -226.8.
            planetRectTransform.localEulerAngles = new Vector3(0, 0, spawningRotation);
            planetCharSelectionScreen.PlanetPivotRectTransform.localEulerAngles = new Vector3(0, 0, -spawningRotation);

            // Stored right away so a quick second pick can send this planet out even while it is
            // still tweening in.
            currentPlanetCharSelectionScreen = planetCharSelectionScreenGO;

            TweenParams tweenParams;
            tweenParams = new TweenParams().SetEase(planetSpawningTweenEase);
            planetRectTransform.DOLocalRotate(new Vector3(0, 0, finalRotation), planetMovementDuration).SetAs(tweenParams); //SpriteParallax - PlanetRectTransform
            planetCharSelectionScreen.PlanetPivotRectTransform.DOLocalRotate(new Vector3(0, 0, -finalRotation), planetMovementDuration).SetAs(tweenParams); //Planet

            // Cancels a pending spawn or running fade from an earlier pick, so only the latest
            // character's mist appears.
            if (delayDoShowMistCoroutine != null)
            {
                StopCoroutine(delayDoShowMistCoroutine);
            }
            if (mistInTween != null)
            {
                mistInTween.Kill();
            }
            delayDoShowMistCoroutine = StartCoroutine(DelayDoShowMistCoroutine(character));
        }

        private System.Collections.IEnumerator DelayDoShowMistCoroutine(Character character)
        {
            yield return new WaitForSeconds(delayToShowPlanetPanel);

            // Cleared before spawning so PlanetInAnimation does not try to stop a coroutine that
            // has already passed its wait.
            delayDoShowMistCoroutine = null;

            GameObject planetMistGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(planetMistPrefab.name, planetMistHolder);

            currentPlanetMist = planetMistGO;

            PlanetMist planetMist = planetMistGO.GetComponent<PlanetMist>();
            planetMist.Initialize(character);

            if (mistInTween != null)
            {
                mistInTween.Kill();
            }

            TweenParams tweenParams;
            // Completion nulls the field so later checks treat the fade as finished.
            tweenParams = new TweenParams().SetEase(planetSpawningTweenEase).OnComplete(delegate { mistInTween = null; });
            mistInTween = planetMist.MistImage.DOFade(1, planetMovementDuration).SetAs(tweenParams); //PlanetMistImage
        }

        private void SpawnCharSelectionAstrariumPrefab(Character character)
        {
            // The previous astrarium goes back to the pool first, even when the new character has
            // none.
            if (charSelectionAstrariumInstance != null)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(charSelectionAstrariumInstance);
                charSelectionAstrariumInstance = null;
            }

            if (character.EnableCharSelectionAstrariumPrefab)
            {
                GameObject charSelectionAstrariumPrefab = character.CharSelectionAstrariumPrefab;

                this.charSelectionAstrariumInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(charSelectionAstrariumPrefab.name, previewSpineRoot);
                // A null result is treated as a missing pool: the prefab is registered as a pool
                // and fetched again.
                if (this.charSelectionAstrariumInstance == null)
                {
                    ReferenceSingleton<PoolHandler>.Instance.AddPool(charSelectionAstrariumPrefab);
                    this.charSelectionAstrariumInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(charSelectionAstrariumPrefab.name, previewSpineRoot);
                }
            }
        }

        private void PlayScalingAnimation(bool playBackwards)
        {
            // The offset is applied before scaling, so the preview grows at the character's
            // position.
            previewSpineRoot.anchoredPosition = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.SpinePositionOffset;

            if (tween != null && tween.IsPlaying())
            {
                tween.Kill();
            }

            // Forward play always restarts from zero scale; backward play shrinks from whatever
            // scale the preview has, even in the middle of an animation.
            if (!playBackwards)
            {
                previewSpineRoot.localScale = new Vector3(0, 0, 1);
            }

            Vector3 finalScale = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.SpineFinalScale;
            TweenParams tweenParams = new TweenParams().SetEase(playBackwards ? backwardsTweenEase : tweenEase);
            // Forward play targets the character's SpineFinalScale and backward play targets zero,
            // which later marks the screen as closed.
            tween = previewSpineRoot.DOScale(playBackwards ? Vector3.zero : finalScale, tweenDuration).SetAs(tweenParams);
        }

        public void BackButtonLoreToMainPressed()
        {
            // The current character stays set, so choosing it again after this reopens the screen
            // through the scale check.
            PlayScalingAnimation(true);
            planetPanelFadeCanvasGroup.Fade(false, null, planetFadeOutDuration);
            PlanetOutAnimation();
        }

        #endregion
    }
}
