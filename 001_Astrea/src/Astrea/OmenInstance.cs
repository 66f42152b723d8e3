/*
 * Drives the UI tile for one omen. Initialize binds an OmenData, sets the sprite, material, tint
 * and counter text, and must run before the description panel or counter methods, since they read
 * omenData. The feedback methods shake the tile, spawn a pooled OmenEffectFeedback at the player's
 * position, or blink the images with DOTween. EnqueueOmenFeedbackAndPlay throttles repeats through
 * a short coroutine window, and DestroyOmen hands a callback to the shake so the owner can remove
 * the tile afterward.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GalreNia.Variables;
using NaughtyAttributes;
using DG.Tweening;

namespace Astrea
{
    public class OmenInstance : ZoomableInstance
    {
        [Header("Tooltip Up Alignment")]
        [SerializeField] protected bool tooltipUpAlignment;
        
        [Header("Components")]
        [SerializeField] Image omenImage;
        [SerializeField] TextMeshProUGUI omenCounterText;
        [SerializeField, HideIf("compendium")] private DOTweenAnimation omenImageDOTween;
        [SerializeField, HideIf("compendium")] private DOTweenAnimation backgroundImageDOTween;
        
        [Header("Feedback")]
        [SerializeField, HideIf("compendium")] private GameObject omenFeedbackPrefab;
        [SerializeField, HideIf("compendium")] private GameObjectReference playerGameObjectReference;
        
        [Header("Action Description Panel Positioning")]
        [SerializeField] protected bool positionOverride;
        [SerializeField, ShowIf("positionOverride")] protected TransformPositionOverride[] transformPositionOverrides;

        [Header("Compendium")] 
        [SerializeField] private bool compendium;

        public TextMeshProUGUI OmenCounterText => omenCounterText;
        public bool Compendium => compendium;
        public OmenData OmenData => omenData;
        
        protected OmenData omenData;
        
        /// <summary>
        /// While true, UpdateOmenCounter returns early and the counter text keeps its last value
        /// until the setter is called with false.
        /// </summary>
        private bool ignoreStartOfTurnUpdateOmenCounterForTheRestOfBattle;

        public void SetIgnoreStartOfTurnUpdateOmenCounterForTheRestOfBattle(bool ignoreStartOfTurnUpdateOmenCounterForTheRestOfBattle) =>
            this.ignoreStartOfTurnUpdateOmenCounterForTheRestOfBattle = ignoreStartOfTurnUpdateOmenCounterForTheRestOfBattle;
        
        public void Initialize(OmenData omenData, int omenCounter = 0)
        {
            // Resets the tint first, so a pooled tile grayed earlier by DisableOmen starts at full
            // color.
            EnableOmen();
            
            omenImage.sprite = omenData.OmenSprite;
            
            // The tile is grayed only when it is a compendium copy of a muted omen.
            if (omenData.MuteForMod && compendium)
                omenImage.color = new Color(0.3f, 0.3f, 0.3f);
            // Clears the material in the else branch so a mask from an earlier pooled use does not
            // linger.
            if (omenData.EnableColorMask)
                omenImage.material = omenData.omenSpriteColorMask;
            else
                omenImage.material = null;
            
            this.omenData = omenData;
            // The counter is stored on the data before UpdateOmenCounter reads omenData.Counter to
            // build the text.
            omenData.SetCounter(omenCounter);
            UpdateOmenCounter();
        }

        public override void InitializeActionDescriptionPanel()
        {
            // The position overrides are applied before the panel is filled with this omen.
            if (positionOverride)
                actionDescriptionPanel.OverridePositions(transformPositionOverrides);

            omenData.InitializeActionDescriptionPanel();
            // One flag feeds two opposite arguments, so exactly one of them is true.
            actionDescriptionPanel.InitializeOmenInstance(omenData, tooltipUpAlignment, !tooltipUpAlignment,  this);
        }

        public void DestroyOmen(Action afterShakeAction)
        {   
            // afterShakeAction runs once the shake ends; OmensPanel uses it to pool and unregister
            // the tile.
            CoroutineUtility.ShakeRoutine(this, transform, afterShakeAction);
        }
        
        public void ActivateOmenFeedback()
        {
            PlayOmenShakeFeedback();
            
            // Pooled objects are looked up by prefab name; the effect plays at the player's
            // current position.
            ReferenceSingleton<PoolHandler>.Instance.GetObject(omenFeedbackPrefab.name).GetComponent<OmenEffectFeedback>()
                .PlayOmenFeedback(omenData, playerGameObjectReference.value.transform.position);
        }

        /// <summary>
        /// Non-null while the 0.1 s throttle window is open.
        /// </summary>
        private Coroutine newFeedbackDelay;
        public void EnqueueOmenFeedbackAndPlay()
        {   
            // Calls within 0.1 s of an accepted one are ignored, so two triggers in the same frame
            // produce one feedback.
            if (newFeedbackDelay == null)
            {
                
                newFeedbackDelay = StartCoroutine(NewFeedbackDelayCoroutine());
                
                // The shake and effect are queued on the player's UnitFeedbackHandler and play
                // when that queue reaches them, not at once.
                playerGameObjectReference.value.GetComponent<UnitFeedbackHandler>().EnqueueOmenFeedbackAndPlay(() =>
                {
                    CoroutineUtility.ShakeRoutine(this, transform);
                    
                    ReferenceSingleton<PoolHandler>.Instance.GetObject(omenFeedbackPrefab.name).GetComponent<OmenEffectFeedback>()
                        .PlayOmenFeedback(omenData, playerGameObjectReference.value.transform.position);
                });
            }
        }

        private IEnumerator NewFeedbackDelayCoroutine()
        {
            yield return new WaitForSeconds(0.1f);
            newFeedbackDelay = null;
        }
        
        public void PlayOmenShakeFeedback()
        {
            CoroutineUtility.ShakeRoutine(this, transform);
        }

        public void ToggleOmenCounter(bool toggle)
        {
            omenCounterText.gameObject.SetActive(toggle);
        }
        
        public void UpdateOmenCounter()
        {   
            if (ignoreStartOfTurnUpdateOmenCounterForTheRestOfBattle)
                return;
            
            // The counter shows only when the omen enables it and has not disabled its text;
            // otherwise the text object is hidden.
            if (omenData.EnableOmenCounter && !omenData.DisableOmenCounterText)
            {
                ToggleOmenCounter(true);
                omenCounterText.SetText(omenData.Counter.ToString(), true);
            }
            else
            {
                ToggleOmenCounter(false);
            }
        }

        public void PlayBlinkingFeedback()
        {
            omenImageDOTween.DOPlay();
            backgroundImageDOTween.DOPlay();
        }
        
        public void StopBlinkingFeedback()
        {
            // Rewinding returns both tweens to their start, so the images are not left mid-blink.
            omenImageDOTween.DORewind();
            backgroundImageDOTween.DORewind();;
        }
        
        public void DisableOmen()
        {
            StopBlinkingFeedback();
            // Uses the same gray as a muted compendium tile; EnableOmen restores white.
            omenImage.color = new Vector4(0.3f, 0.3f, 0.3f, 1f);
        }
        
        public void EnableOmen()
        {
            omenImage.color = new Vector4(1, 1, 1, 1);
        }
    }
}
