/*
 * Fills a scroll view with one entry per PatchNotesList item, using pooled prefab instances. It
 * lets a controller scroll that view and leave it while the canvas is marked open. Start builds
 * the list and sets the scrollbar a frame later. Up and down inputs tween the scrollbar value in
 * steps of 0.05. Cancel or start clicks the back button.
 */
namespace Astrea
{
    using GalreNia.Variables;
    using NaughtyAttributes;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Serialization;
    using DG.Tweening;
    using FMODUnity;
    using TMPro;
    using GalreNia;
    using Steamworks;
    public class PatchNotesCanvas : MonoBehaviour
    {
        [SerializeField, Header("Patch Notes")] private PatchNotesList patchNotesList = null;
        
        [SerializeField, Header("Components")] private FadeCanvasGroup fadeCanvasGroup = null;

        [SerializeField] private GameObject prefabPatchNotesInfo = null;

        [SerializeField] private RectTransform content = null;
        
        [SerializeField] private Scrollbar activeScrollbar = null;
        
        [SerializeField] private Button BackButton = null;
        
        /// <summary>
        /// Tween length in seconds for each scroll step.
        /// </summary>
        private const float SCROLL_SPEED_DURATION = 0.25f;
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;
        
        /// <summary>
        /// Set by OnEnterPatchNotes and cleared by OnExitPatchNotes. Update ignores input while it
        /// is false.
        /// </summary>
        private bool isOnPatchNoteCanvas = false;

        /// <summary>
        /// The scrollbar is set one frame later, after the entries exist, to size 0 and value 1,
        /// the end that up input moves toward.
        /// </summary>
        private void Start()
        {
            Initialize();
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                activeScrollbar.size = 0;
                activeScrollbar.value = 1;
            });
        }

        /// <summary>
        /// Also exposed as an inspector button. It returns existing children to the pool before
        /// spawning new ones, so running it again does not duplicate entries.
        /// </summary>
        [Button]
        public void Initialize()
        {
            // The child count is read once before the loop, and child 0 is passed to the pool on
            // each pass.
            var childCount = content.transform.childCount;

            for (var i = 0; i < childCount; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(content.transform.GetChild(0).gameObject);
            }
            
            // Entries are spawned in list order under content, using the prefab's name as the pool
            // key.
            for (int i = 0; i < patchNotesList.data.Count; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.GetObject(prefabPatchNotesInfo.name, content).
                    GetComponent<PatchNotesInfo>().Initialize(patchNotesList.data[i]);
            }
        }

        /// <summary>
        /// Only one action is taken per frame: up, then down, then cancel or start.
        /// </summary>
        private void Update()
        {
            if (!isOnPatchNoteCanvas) return;
            
            bool moveUp = inputManager.GetVerticalAxisUp();
            bool moveDown = inputManager.GetVerticalAxisDown();
            bool cancel = inputManager.GetCancelButtonUp();
            bool start = inputManager.GetStartButtonUp();

            if(moveUp)
            {
                // Example: a value of 0.98 plus 0.05 is clamped to 1.
                float normalizedScrollbarValue = Mathf.Clamp(activeScrollbar.value + 0.05f, 0, 1);
                ChangeActiveScrollBarValue(normalizedScrollbarValue);
            }
            else if(moveDown)
            {
                float normalizedScrollbarValue = Mathf.Clamp(activeScrollbar.value - 0.05f, 0, 1);
                ChangeActiveScrollBarValue(normalizedScrollbarValue);
            }
            else if (cancel || start)
            {
                // The back click waits a frame here, unlike GoBack, which clicks at once.
                InvokeAlternatives.InvokeAfterFrame(this, () => 
                    BackButton.onClick?.Invoke()
                    );
            }
        }

        public void GoBack()
        {
            BackButton.onClick?.Invoke();
        }

        /// <summary>
        /// Each call starts a new 0.25 s tween from the current value. OnComplete snaps to the
        /// exact target.
        /// </summary>
        private void ChangeActiveScrollBarValue(float newScrollValue)
        {
            DOTween.To(() => activeScrollbar.value, (float x) => activeScrollbar.value = x, newScrollValue,
                SCROLL_SPEED_DURATION).
                OnComplete(() => activeScrollbar.value = newScrollValue);
        }
        
        public void OnEnterPatchNotes()
        {
            fadeCanvasGroup.Fade(true);
            isOnPatchNoteCanvas = true;
        }

        public void OnExitPatchNotes()
        {
            fadeCanvasGroup.Fade(false);
            isOnPatchNoteCanvas = false;
        }
    }
}
