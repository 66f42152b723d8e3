/*
 * Tracks one stack of an Effect on a unit and shows it on screen. It holds the Effect asset, the
 * current amount and the owning GameObject, and draws the amount as text over the effect's sprite.
 * Initialize must run first, because the image, the colour and every later method read the stored
 * effect. Increase, decrease and activate calls change effectAmount and then go through
 * UpdateAmount. UpdateAmount either refreshes the text or, once the amount is zero, asks the
 * owner's UnitEffects to remove this instance.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using NaughtyAttributes;

namespace Astrea
{
    /// <summary>
    /// ResetScale, SetCameraEnum and actionDescriptionPanel are not declared here and come from the
    /// ZoomableInstance hierarchy.
    /// </summary>
    public class EffectInstance : ZoomableInstance
    {
        [Header("Components")]
        [SerializeField] private Image effectImage;
        [SerializeField] private DOTweenAnimation effectImageDOTween;
        [SerializeField] private TextMeshProUGUI effectAmountText;
        [SerializeField] private DOTweenAnimation backgroundImageDOTween;

        private Effect effect;
        /// <summary>
        /// Not serialized, so NaughtyAttributes only displays the live value in the Inspector, and
        /// that value is not saved with the object.
        /// </summary>
        [ShowNonSerializedField] private int effectAmount;
        private GameObject effectOwner;

        public Effect Effect => effect;
        public int EffectAmount => effectAmount;


        public void Initialize(Effect effect, int effectAmount, GameObject effectOwner, GameObject source, bool effectFeedback, bool callEffectsCallbacks, bool gainingEffectVFXAndSFX, int renderLayer = -1)
        {
            // Rewinding the blink and resetting the scale first means an instance that is
            // initialized again starts without a leftover highlight or zoom.
            StopBlinkingFeedback();
            ResetScale();

            this.effect = effect;
            this.effectAmount = effectAmount;
            // The field is clamped, so an amount of 5 with MaxEffectAmount 3 stores 3.
            ClampEffectAmount();
            this.effectOwner = effectOwner;

            SetImage(effect.EffectSprite);

            // With the flag false the instance only sets up its display, and the effect's own
            // logic and VFX are not triggered.
            if (callEffectsCallbacks)
            {
                effect.InitializeVFX(effectOwner, gainingEffectVFXAndSFX);
                effect.Initialize(effectAmount, effectOwner, source);
            }
           
            if (GameScenesUtils.IsMainMenu())
            {
                effect.InitializeCompendium(effectAmount, effectOwner);
            }

            // The text is turned on again in the else branch, so a reused instance does not keep a
            // hidden state from an earlier effect.
            if (effect.HideEffectValue)
            {
                effectAmountText.enabled = false;
            }
            else 
            {
                effectAmountText.enabled = true;
                effectAmountText.SetText(EffectAmountString());
                effectAmountText.color = GetEffectColor();
            }

            // Only render layer 10 picks the dice preview camera; the default -1 and any other
            // value use the main camera.
            if (renderLayer == 10)
            {
                 SetCameraEnum(CameraEnum.DicePreview);
            }
            else
            {
                SetCameraEnum(CameraEnum.MainCamera);
            }
            

        }

        private Color GetEffectColor()
        {
            if (!effect.EnableColorReference) {
                return effect.EffectColor;
            }
            return effect.EffectColorReference.Value;
        }

        /// <summary>
        /// Reads effect, so it fails with a null reference if called before Initialize has assigned
        /// the field.
        /// </summary>
        public void SetImage(Sprite sprite) {
            effectImage.sprite = sprite;
            effectImage.color = effect.ApplyColorToActionIcon ? GetEffectColor() : Color.white;
        }

        /// <summary>
        /// A MaxEffectAmount of zero or less means no cap. Amounts are only lowered here and never
        /// raised.
        /// </summary>
        private void ClampEffectAmount() {
            if (effect.MaxEffectAmount > 0)
                effectAmount = Mathf.Min(effectAmount, effect.MaxEffectAmount);

        }

        public override void InitializeActionDescriptionPanel()
        {
            actionDescriptionPanel.Initialize(this, effectOwner, true);
        }

        /// <summary>
        /// Any negative amount or a hidden value gives a single space, and INFINITY or more gives
        /// ∞. For example, 4 gives "4" and -1 gives " ".
        /// </summary>
        private string EffectAmountString()
        {
            if (effectAmount <= -1 || effect.HideEffectValue) {
                return " ";
            }
            else if(effectAmount >= EffectsValues.INFINITY) {
                return  "∞";
            }
            else {

                return effectAmount.ToString();
            }
        }

        public void IncreaseEffect(int amount, GameObject source, bool callEffectsCallbacks, bool gainingEffectVFXAndSFX)
        {
            // An amount already at INFINITY is never added to, so infinite stacks stay fixed.
            if (effectAmount < EffectsValues.INFINITY)
                effectAmount += amount;

            ClampEffectAmount();

            if (callEffectsCallbacks) {
                // The callbacks receive the amount after clamping, not the raw increment.
                effect.EffectIncreased(effectAmount, effectOwner, source);
                effect.EffectIncreasedSpawnVFX(effectOwner, gainingEffectVFXAndSFX);
            }


            // removeOnZero is false, so an increase never removes the instance, even if a negative
            // amount brings it to zero.
            UpdateAmount(true, false);
        }

        public void DecreaseEffect(int amount, bool activateFeedback = true, bool removeOnZero = true)
        {
            effectAmount -= amount;

            // The amount is floored at 0, so 2 minus 5 stores 0 rather than -3.
            effectAmount = Mathf.Max(effectAmount, 0);

            // EffectDecreased is skipped when the stack hits zero, and removal is left to
            // UpdateAmount.
            if (effectAmount > 0)
                effect.EffectDecreased(effectAmount, effectOwner);

            UpdateAmount(activateFeedback, removeOnZero);
        }

        /// <summary>
        /// With updateAmount the effect returns the new amount, which is stored and may remove the
        /// instance at zero. Without it the returned value is discarded and the display is left
        /// unchanged. The methods below follow the same pattern with extra arguments.
        /// </summary>
        public void ActivateEffect(bool updateAmount = true)
        {
            if (updateAmount)
            {
                effectAmount = effect.ActivateEffect(effectAmount, effectOwner);
                UpdateAmount();
            }
            else
            {
                effect.ActivateEffect(effectAmount, effectOwner);
            }
        }

        public void ActivateEffectWithSource(GameObject source,bool updateAmount = true)
        {
            if (updateAmount)
            {
                effectAmount = effect.ActivateEffectWithSource(effectAmount, effectOwner, source);
                UpdateAmount();
            }
            else
            {
                effect.ActivateEffectWithSource(effectAmount, effectOwner, source);
            }
        }

        public void OptionalActivateEffect(bool updateAmount = true)
        {
            if (updateAmount)
            {
                effectAmount = effect.OptionalActivateEffect(effectAmount, effectOwner);
                UpdateAmount();
            }
            else
            {
                effect.OptionalActivateEffect(effectAmount, effectOwner);
            }
        }

        public void ActivateEffectWithSpecificDice(Dice dice, bool updateAmount = true)
        {
            if (updateAmount)
            {
                effectAmount = effect.ActivateEffectWithSpecificDice(effectAmount, effectOwner, dice);
                UpdateAmount();
            }
            else
            {
                effect.ActivateEffectWithSpecificDice(effectAmount, effectOwner, dice);
            }
        }

        public void ActivateEffectWithPurifyAmountAndSource(int purifyAmount,GameObject source, bool updateAmount = true)
        {
            if (updateAmount)
            {
                effectAmount = effect.ActivateEffectWithPurifyAmountAndSource(effectAmount, effectOwner, purifyAmount,source);
                UpdateAmount();
            }
            else
            {
                effect.ActivateEffectWithPurifyAmountAndSource(effectAmount, effectOwner, purifyAmount,source);
            }
        }

        public void ActivateEffectWithCorruptAmountAndSource(int corruptAmount,GameObject source, bool updateAmount = true)
        {
            if (updateAmount)
            {
                effectAmount = effect.ActivateEffectWithCorruptAmountAndSource(effectAmount, effectOwner, corruptAmount,source);
                UpdateAmount();
            }
            else
            {
                effect.ActivateEffectWithCorruptAmountAndSource(effectAmount, effectOwner, corruptAmount,source);
            }
        }


        private void UpdateAmount(bool activateFeedback = true, bool removeOnZero = true)
        {
            if (effect.name.Contains("DodgePurify"))
            {
                Debug.Log("DODGE PURIFY************" + EffectAmountString());
            }

            // Only exactly zero triggers removal, and activateFeedback is passed through to
            // UnitEffects.RemoveEffect. Otherwise only the text is refreshed; its colour and
            // enabled state keep their values from Initialize.
            if (effectAmount == 0 && removeOnZero)
            {
                UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
                unitEffects.RemoveEffect(this, activateFeedback);
            }
            else
            {
                effectAmountText.SetText(EffectAmountString());

            }
        }

        public void PlayBlinkingFeedback()
        {
            effectImageDOTween.DOPlay();
            backgroundImageDOTween.DOPlay();
        }

        /// <summary>
        /// The forced path rewinds, with delays included, every tween DOTween associates with each
        /// animation's GameObject. The normal path rewinds only the two DOTweenAnimation
        /// components.
        /// </summary>
        public void StopBlinkingFeedback(bool shouldForce = false)
        {
            if (shouldForce)
            {
                DOTween.Rewind(effectImageDOTween.gameObject,true);
                DOTween.Rewind(backgroundImageDOTween.gameObject,true);
                return;
            }
            backgroundImageDOTween.DORewind();
            effectImageDOTween.DORewind();
        }

        public void SetEffectAmountTextFontSize(int size)
        {
            effectAmountText.fontSize = size;
        }

    }
}
