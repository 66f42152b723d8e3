/*
 * Drives the locked Orion slot on the gate. When every character except Orion and the current one
 * has reached the heart and Orion is still locked, it plays an unlock tween with orb VFX and sound
 * after a delay. That test matches the one AstreasGate.Start uses to flag the Orion cutscene. If
 * every character but Orion has already reached the heart otherwise, the slot removes itself; in
 * other cases it stays as placed.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;
using GalreNia;

namespace Astrea
{
	public class BlockedOrionSlot : MonoBehaviour
	{
        [SerializeField] private DOTweenAnimation doTweenAnimation;
        [SerializeField] private PlayerProgressionData playerProgressionData;
        [SerializeField] private DOTweenAnimation blockedOrionSlotOrbsMovingVFXDoTweenAnimation;
        [SerializeField] private EventReference orionLockOpeningAndOrbsMovingSFX;
        [SerializeField] private float delayToPlayOrionLockOpeningAndOrbsMovingSFX;

        public void Initialize(float delayToBlockedOrionSlotUnlockingAnimation)
        {
            if (playerProgressionData.AllCharactersButOrionAndCurrentCharacterReachedAstreaHeart() && !playerProgressionData.IsOrionUnlocked)
            {
                // Delay is passed in by AstreasGate rather than stored on this component.
                InvokeAlternatives.Invoke(this, delayToBlockedOrionSlotUnlockingAnimation, delegate ()
                {
                    //play vfx
                    if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
                    {
                        blockedOrionSlotOrbsMovingVFXDoTweenAnimation.gameObject.SetActive(true);
                        blockedOrionSlotOrbsMovingVFXDoTweenAnimation.DOPlay();
                    }
                    
                    doTweenAnimation.DOPlay();

                    // This delay is counted from the start of the unlock animation, not from
                    // Initialize, because it is scheduled inside the first callback.
                    InvokeAlternatives.Invoke(this, delayToPlayOrionLockOpeningAndOrbsMovingSFX, delegate ()
                    {
                        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(orionLockOpeningAndOrbsMovingSFX);
                    });
                });
            }
            else if (playerProgressionData.AllCharactersButOrionReachedAstreaHeart())
            {
                Destroy(gameObject);
            }
        }
    }
}
