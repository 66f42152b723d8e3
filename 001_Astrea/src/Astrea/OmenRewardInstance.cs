/*
 * Drives one omen slot in the choice panel. Initialize fills the slot from an OmenData, OnEnable
 * sets its reveal state, and confirming raises OnOmenRewardChosen with that omen. Shop slots also
 * keep a bought state, which hides gameObjectsToHideWhenBought and keeps the clicker off.
 * Unlockable slots show a localized unlock caption and VFX, and OnEnable leaves them untouched.
 * The panel calls Initialize on the same slots for every roll, so each visual it sets is
 * overwritten each time.
 */
using DG.Tweening;
using GalreNia.Events;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class OmenRewardInstance : RewardButton
    {
        [SerializeField] private Vector3         startingEulerAngle;
        
        [Header("Events")]
        [SerializeField] private OmenDataEvent OnOmenRewardChosen;

        [Header("Components")]
        [SerializeField] private Image      omenImage;
        [SerializeField] private Image      glowImage;
        [SerializeField] private GameObject omenClicker;
        [SerializeField] private Transform omenSlotArrow;
        
        [Header("Disable Reward Animation")]
        [SerializeField] private DOTweenAnimation[] dOTweenAnimations;
        [SerializeField] private DOTweenAnimation  yoyoArrowDOTweenAnimation;
        
        [Header("Shop")]
        [SerializeField] private bool        shop;
        [SerializeField] private GameObject[] gameObjectsToHideWhenBought;
        [SerializeField, ShowIf(nameof(shop))] private ShopItemInstance shopItemInstance;

        [Header("Unlockable")]
        [SerializeField] private bool         unlockable;
        [SerializeField, ShowIf(nameof(unlockable))] private TextMeshProUGUI blessingUnlockedText;
        [SerializeField, ShowIf(nameof(unlockable))] private OmenTier       commonOmenTier;
        [SerializeField, ShowIf(nameof(unlockable))] private UnlockableVFX  unlockableVFX;

        /// <summary>
        /// Set only by a shop confirm and cleared by Initialize and by shuffle. It stops OnEnable
        /// from rearming a bought slot.
        /// </summary>
        private bool     wasBought;
        private OmenData omenData;
        
        public ShopItemInstance ShopItemInstance => shopItemInstance;
        public OmenData         OmenData         => omenData;
        public bool             WasBought        => wasBought;
        
        /// <summary>
        /// Resets the bought state first, then the caption, sprite, glow and material. The material
        /// goes back to null when the omen has no color mask, so a mask from the previous omen does
        /// not stay on the reused image.
        /// </summary>
        public void Initialize(OmenData omenData)
        {
            wasBought = false;
            if (shop)
            {
                ToggleGameObjectToHideWhenBought(true);
            }

            if (unlockable)
            {
                // Omens of commonOmenTier get the star caption key; any other tier gets the black
                // hole key.
                string valueID = omenData.OmenTier == commonOmenTier ? "StarBlessingUnlockables" : "BlackHoleBlessingUnlockables";
                blessingUnlockedText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(valueID));
                unlockableVFX.TryActivateUnlockableVFX();
            }
            
            this.omenData  = omenData;
            omenImage.sprite = omenData.OmenSprite;
            glowImage.color  = omenData.OmenTier.OmenGlowColor;
            if (omenData.EnableColorMask)
            {
                omenImage.material = omenData.omenSpriteColorMask;
            }
            else
            {
                omenImage.material = null;
            }
        }

        public void ToggleGameObjectToHideWhenBought(bool value)
        {
            for (int i = 0; i < gameObjectsToHideWhenBought.Length; i++)
            {
                gameObjectsToHideWhenBought[i].SetActive(value);
            }
        }

        protected void OnEnable()
        {
            // With reward animations disabled, plain slots jump straight to the revealed pose:
            // arrow turned 180° about z from its start angle, omen fully opaque, glow at half
            // alpha. Only the arrow's yoyo tween restarts, one frame later.
            if (!unlockable && !shop && ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                omenSlotArrow.eulerAngles = startingEulerAngle - Vector3.forward * 180f;
                omenImage.SetAlpha(1);
                glowImage.SetAlpha(0.5f);
                // A bought slot keeps its clicker off.
                if (!wasBought)
                {
                    omenClicker.SetActive(true);
                }
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                                                          {
                                                              yoyoArrowDOTweenAnimation.DORestart();
                                                          });
            }
            else
            {
                // Otherwise, non-unlockable slots that are not bought return to the hidden start
                // pose and restart every reveal tween after a frame. Unlockable slots are left as
                // they are.
                if (!unlockable)
                {
                    if (!wasBought)
                    {
                        omenSlotArrow.eulerAngles = startingEulerAngle;
                        omenImage.SetAlpha(0);
                        glowImage.SetAlpha(0);
                        omenClicker.SetActive(false);
                        InvokeAlternatives.InvokeAfterFrame(this, () =>
                                                                  {
                                                                      dOTweenAnimations.InteractThroughItems(item =>
                                                                                                             {
                                                                                                                 item.DORestart();
                                                                                                             });
                                                                  });
                    }
                }
            }
        }

        /// <summary>
        /// Only a selected slot acts. A shop slot marks itself bought and notifies its shop item
        /// before the omen event is raised.
        /// </summary>
        public override void OnConfirmRewardButtonPressed()
        {
            SetOutlineBrightness(0);
            if (selected)
            {
                if (shop)
                {
                    wasBought = true;
                    ToggleGameObjectToHideWhenBought(false);
                    shopItemInstance.ConfirmShopItemButtonPressed();
                }
                OnOmenRewardChosen.Raise(omenData);
            }
        }

        public void OnSkipRewardButtonPressed()
        {
            SetOutlineBrightness(0);
        }
        
        /// <summary>
        /// A shuffle brings new omens, so the bought flag is cleared.
        /// </summary>
        public void OnShuffleRewardButtonPressed()
        {
            wasBought = false;
            SetOutlineBrightness(0);
        }

        public void OnCloseShopButtonPressed()
        {
            SetOutlineBrightness(0);
        }
    }
}
