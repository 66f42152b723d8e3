/*
 * Handles hovering over a game object. After a one-frame delay it scales the object, or a chosen
 * transform, up with a curve tween. It notifies InputManager and, after tooltipDelayReference
 * seconds, fades in an action description panel taken from PoolHandler. On exit it cancels pending
 * work, hides the panel or cancels its delay, returns the panel to the pool when the fade-out
 * ends, and scales back to defaultScale. mouseOver, the coroutine handles and the pooled panel are
 * shared between these handlers. Subclasses fill the panel by overriding
 * InitializeActionDescriptionPanel.
 */
using UnityEngine;
using UnityEngine.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using System.Collections;
using Astrea.Instances;

namespace Astrea
{
    public class ZoomableInstance : MonoBehaviour
    {
        #region Fields
        #region Inspector Fields
        [Header("Components")]
        [SerializeField] protected bool enableActionDescriptionPanel;
        [SerializeField, ShowIf("enableActionDescriptionPanel")] private GameObject actionDescriptionPanelPrefab;
        [SerializeField, ShowIf("enableActionDescriptionPanel")] protected Transform actionDescriptionPanelPosition;
        [SerializeField, ShowIf("enableActionDescriptionPanel")] private FloatReference tooltipDelayReference;
        /// <summary>
        /// When true, transformToZoom must be assigned, because Awake, Zoom and the reset all read
        /// its scale instead of this object's.
        /// </summary>
        [SerializeField] private bool zoomAnotherTransform;
        [SerializeField, ShowIf("zoomAnotherTransform")] private Transform transformToZoom;

        [Header("Zoom Animation")]
        [SerializeField] private FloatReference zoomDurationReference;
        [SerializeField] private AnimationCurveReference zoomCurveReference;
        /// <summary>
        /// A multiplier applied to defaultScale when zooming in. A default scale of (1,1,1) with
        /// zoomScale 1.2 tweens to (1.2,1.2,1.2).
        /// </summary>
        [SerializeField] private float zoomScale;

        [Header("Unity Event")]
        [SerializeField] private bool enableOnMouseOverEvent;
        [SerializeField, ShowIf("enableOnMouseOverEvent")] private UnityEvent onMouseOverEvent;
        [SerializeField] private bool enableOnMouseExitEvent;
        [SerializeField, ShowIf("enableOnMouseExitEvent")] private UnityEvent onMouseExitEvent;

        [Header("Highlight")]
        [SerializeField] private Vector3 offsetHighlightPosition;
        [SerializeField] private bool ignoreHighlight;
        [SerializeField] private bool ignoreChangeIconTinyObject;
        [SerializeField] private bool useActionDescriptionDelay;
        [SerializeField] private bool enableCustomHighlightSize;
        [SerializeField, ShowIf("enableCustomHighlightSize")] private Vector2 customHighlightSize;
        [SerializeField] private bool enableCustomHighlightGameObject;
        [SerializeField, ShowIf("enableCustomHighlightGameObject")] private GameObject customHighlightGameObject;
        [SerializeField] private bool enableDelayHighlight;
        [SerializeField, ShowIf("enableDelayHighlight")] private float delayHighlight;
        [SerializeField] private bool enableCustomPixelsPerUnitMultiplier;
        [SerializeField, ShowIf("enableCustomPixelsPerUnitMultiplier")] private float customPixelsPerUnitMultiplier = 1f;

        [Header("Camera")]
        [SerializeField] protected CameraEnum cameraEnum;
        #endregion

        #region Private Fields
        private Coroutine zoomingCoroutine;
        /// <summary>
        /// The scale that zooms start from and return to. It is captured once in Awake and can be
        /// replaced through SetDefaultScale.
        /// </summary>
        [ShowNonSerializedField] private Vector3 defaultScale;

        /// <summary>
        /// Set only after the one-frame hover delay finishes. Exit handlers use it to decide
        /// whether a zoom-out and tooltip cleanup are needed.
        /// </summary>
        protected bool mouseOver;
        protected Coroutine tooltipDelayCoroutine;
        protected Coroutine onMouseOverFrameDelayCoroutine;
        protected ActionDescriptionPanel actionDescriptionPanel;
        /// <summary>
        /// When true, OnMouseExit and OnMouseExitOnlyTooltip return at once, leaving zoom and
        /// tooltip as they are.
        /// </summary>
        protected bool lockMouseOver;
        #endregion
        #endregion

        #region Properties
        public bool EnableActionDescriptionPanel { get => enableActionDescriptionPanel; }
        public void SetEnableActionDescriptionPanel(bool value) { enableActionDescriptionPanel = value; }
        public FloatReference TooltipDelayReference { get => tooltipDelayReference; }
        public Vector3 OffsetHighlightPosition { get => offsetHighlightPosition; }
        public bool IgnoreHighlight { get => ignoreHighlight; }
        public bool IgnoreChangeIconTinyObject { get => ignoreChangeIconTinyObject; }
        public bool UseActionDescriptionDelay { get => useActionDescriptionDelay; }
        public bool EnableCustomHighlightSize { get => enableCustomHighlightSize; }
        public Vector2 CustomHighlightSize { get => customHighlightSize; }
        public bool EnableCustomHighlightGameObject { get => enableCustomHighlightGameObject; }
        public GameObject CustomHighlightGameObject { get => customHighlightGameObject; }
        public bool EnableDelayHighlight { get => enableDelayHighlight; }
        public void SetEnableDelayHighlight(bool value) { enableDelayHighlight = value; }
        public float DelayHighlight { get => delayHighlight; }
        public bool EnableCustomPixelsPerUnitMultiplier { get => enableCustomPixelsPerUnitMultiplier; }
        public float CustomPixelsPerUnitMultiplier { get => customPixelsPerUnitMultiplier; }
        public CameraEnum CameraEnum { get => cameraEnum; }

        public void SetCameraEnum(CameraEnum value) { cameraEnum = value; }
        #endregion

        #region Public Methods
        protected virtual void Awake()
        {
            // Captured before any zoom runs, so it records the unzoomed scale of whichever
            // transform gets tweened.
            defaultScale = zoomAnotherTransform ? transformToZoom.localScale : transform.localScale;
        }

        /// <summary>
        /// Sets a uniform scale; 0.8 becomes (0.8,0.8,0.8). Nothing is applied now. The value takes
        /// effect on the next Zoom or scale reset.
        /// </summary>
        public void SetDefaultScale(float newScaleFactor)
        {
            defaultScale = Vector3.one * newScaleFactor;
        }

        protected virtual void OnEnable()
        {
            // Deactivation stops this component's coroutines, so a zoom tween cut off that way can
            // leave a partial scale. One frame after re-enabling, the scale is snapped back to
            // defaultScale.
            InvokeAlternatives.InvokeAfterFrame(this, () => { ResetToDefaultScale(); });
        }

        private void ResetToDefaultScale()
        {
            if (zoomAnotherTransform)
            {
                transformToZoom.localScale = defaultScale;
            }
            else
            {
                transform.localScale = defaultScale;
            }
        }

        /// <summary>
        /// An empty hook that TooltipDelayCoroutine calls each time before fading the panel in.
        /// Overrides fill the panel's content.
        /// </summary>
        public virtual void InitializeActionDescriptionPanel()
        {

        }

        /// <summary>
        /// Cancels a pending tooltip delay and snaps to defaultScale without a tween.
        /// </summary>
        protected void ResetScale()
        {
            if (tooltipDelayCoroutine != null)
            {
                StopCoroutine(tooltipDelayCoroutine);
            }

            ResetToDefaultScale();
        }

        /// <summary>
        /// Guards against starting a second delay coroutine while one is pending or the hover is
        /// already registered. Without the guard, repeated calls would stack several zoom-ins.
        /// </summary>
        public virtual void OnMouseOver()
        {
            if (!mouseOver)
            {
                // Unity's overloaded bool check makes a destroyed component compare false, so no
                // coroutine is started on it.
                if (!this)
                {
                    return;
                }

                if (onMouseOverFrameDelayCoroutine == null && gameObject.activeInHierarchy)
                {
                    onMouseOverFrameDelayCoroutine = StartCoroutine(OnMouseOverFrameDelay(true));
                }
            }
        }

        /// <summary>
        /// Waits one frame, and while a joystick is in use also waits until joystick interaction is
        /// enabled, before registering the hover. An OnMouseExit during the wait only stops this
        /// coroutine, because mouseOver is still false.
        /// </summary>
        private IEnumerator OnMouseOverFrameDelay(bool showTooltip)
        {
            yield return InvokeAlternatives.WaitOneFrame();

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                yield return new WaitUntil(() => ReferenceSingleton<InputManager>.Instance.IsJoystickInteractionEnabled);
            }

            mouseOver = true;

            Zoom(true);

            if (showTooltip)
            {
                ShowTooltip();
            }

            // Runs after the zoom and the optional tooltip start, then the inspector event fires.
            // The handle is cleared last so a new hover can begin.
            ReferenceSingleton<InputManager>.Instance.MoveToNextZoomableInstance(this);

            if (enableOnMouseOverEvent)
            {
                onMouseOverEvent.Invoke();
            }

            onMouseOverFrameDelayCoroutine = null;
        }

        /// <summary>
        /// The check is needed because StartCoroutine fails on an inactive object and the panel may
        /// be switched off. The handle it stores lets the exit handlers cancel the delay.
        /// </summary>
        public void ShowTooltip()
        {
            if (gameObject.activeInHierarchy && enableActionDescriptionPanel)
            {
                tooltipDelayCoroutine = StartCoroutine(TooltipDelayCoroutine());
            }
        }

        public void UpdateTooltipPosition()
        {
            if (actionDescriptionPanel != null)
            {
                actionDescriptionPanel.SetPosition(cameraEnum, actionDescriptionPanelPosition.position);
            }
        }

        private IEnumerator TooltipDelayCoroutine()
        {
            // Realtime waiting keeps the delay the same when Time.timeScale is changed.
            yield return new WaitForSecondsRealtime(tooltipDelayReference.Value);

            // Check if the description is still enabled.
            // The description could have gotten disabled if the player interacted with an other zoomable instance
            if (enableActionDescriptionPanel)
            {
                // Check if it's our first time showing it
                if (actionDescriptionPanel == null)
                {
                    // Get actionDescriptionPanel from pool
                    GameObject actionDescriptionPanelGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(actionDescriptionPanelPrefab.name);
                    // The pooled object must carry an ActionDescriptionPanel component. The panel
                    // is positioned only on first fetch, and later moves go through
                    // UpdateTooltipPosition.
                    actionDescriptionPanel = actionDescriptionPanelGameObject.GetComponent<ActionDescriptionPanel>();
                    actionDescriptionPanel.SetPosition(cameraEnum, actionDescriptionPanelPosition.position);
                }

                // On battle scenes the BattleHandler's action-description instance is cleared to
                // null before this panel is initialized.
                if (GameScenesUtils.IsBattleScene())
                {
                    ReferenceSingleton<BattleHandler>.Instance.SetActionDescriptionActionInstance(null);
                }

                InitializeActionDescriptionPanel();

                // The fade-in is deferred one frame after InitializeActionDescriptionPanel and
                // reuses the tooltip delay value as its fade duration.
                InvokeAlternatives.InvokeAfterFrame(this, () => { actionDescriptionPanel.Fade(true, null, tooltipDelayReference.Value); });
            }

            tooltipDelayCoroutine = null;
        }

        /// <summary>
        /// The same hover path as OnMouseOver but without a tooltip. It skips the destroyed and
        /// active checks.
        /// </summary>
        public void OnMouseOverNoActionDescriptionPanel()
        {
            if (!mouseOver && onMouseOverFrameDelayCoroutine == null)
            {
                onMouseOverFrameDelayCoroutine = StartCoroutine(OnMouseOverFrameDelay(false));
            }
        }

        public virtual void OnMouseExit()
        {
            if (lockMouseOver)
            {
                return;
            }

            if (onMouseOverFrameDelayCoroutine != null)
            {
                StopCoroutine(onMouseOverFrameDelayCoroutine);
                onMouseOverFrameDelayCoroutine = null;
            }

            if (mouseOver)
            {
                // While the delay is still pending, the panel has not faded in for this hover, so
                // stopping the wait is enough. Otherwise the shown panel is faded out.
                if (enableActionDescriptionPanel)
                {
                    if (tooltipDelayCoroutine != null)
                    {
                        StopCoroutine(tooltipDelayCoroutine);
                    }
                    else
                    {
                        HideTooltip();
                    }
                }

                Zoom(false);
                mouseOver = false;
                // mouseOver is cleared before InputManager is told to fade the highlight and
                // before the exit event fires.
                ReferenceSingleton<InputManager>.Instance.FadeHighlight(this);

                if (enableOnMouseExitEvent)
                {
                    onMouseExitEvent.Invoke();
                }
            }
        }

        /// <summary>
        /// The fade-out uses the tooltip delay as its duration. Its callback returns the panel to
        /// the pool and nulls the field, so the next TooltipDelayCoroutine fetches and positions a
        /// fresh one.
        /// </summary>
        public void HideTooltip()
        {
            if (actionDescriptionPanel != null)
            {
                actionDescriptionPanel.ActionDescriptionInstancePositioner.ResetOverridePositions();
                actionDescriptionPanel.Fade(false, () =>
                {
                    // Return actionDescriptionPanel to pool
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(actionDescriptionPanel.gameObject);
                    actionDescriptionPanel = null;
                }, tooltipDelayReference.Value);
            }
        }

        /// <summary>
        /// Cancels or hides only the tooltip. mouseOver stays true and the zoom is kept, so a later
        /// OnMouseExit still scales back.
        /// </summary>
        public void OnMouseExitOnlyTooltip()
        {
            if (lockMouseOver)
            {
                return;
            }

            if (mouseOver && enableActionDescriptionPanel)
            {
                if (tooltipDelayCoroutine != null)
                {
                    StopCoroutine(tooltipDelayCoroutine);
                }
                else
                {
                    HideTooltip();
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Stops any running zoom tween so two tweens never fight over the scale. The new tween
        /// starts from the current scale, so reversing mid-zoom continues smoothly.
        /// </summary>
        protected void Zoom(bool zoomingIn)
        {
            if (zoomingCoroutine != null)
            {
                StopCoroutine(zoomingCoroutine);
            }

            Vector3 startingScale = zoomAnotherTransform ? transformToZoom.localScale : transform.localScale;
            Vector3 targetScale = defaultScale * zoomScale;

            if (!zoomingIn)
            {
                targetScale = defaultScale;
            }

            // On an inactive object the earlier tween is still stopped, but no new one starts. The
            // scale stays where it was until the OnEnable reset.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            Transform transf = zoomAnotherTransform ? transformToZoom : transform;
            zoomingCoroutine = StartCoroutine(
                CoroutineUtility.CurveRoutine(zoomDurationReference.Value, zoomCurveReference.Value,
                (t, v) =>
                {
                    transf.localScale = Vector3.Lerp(startingScale, targetScale, v);
                }, true)
            );
        }
        #endregion
    }
}
