/*
 * Lights one character's symbol on the gate. A character that has already reached the heart is
 * shown at full alpha at once and gets its champion achievement unlocked. The run's current
 * character, if not yet there, plays a delayed turn-on tween with sound. Any other character is
 * left as it is.
 */
using UnityEngine;
using DG.Tweening;
using FMODUnity;
using GalreNia;

namespace Astrea
{
	public class AstreasGateCharacterIcon : MonoBehaviour
	{
        [SerializeField] private SpriteRenderer[] spriteRenderersToTurnOn;
        [SerializeField] private DOTweenAnimation doTweenAnimation;
        [SerializeField] private Character character;
        [SerializeField] private GameObject characterIconTurnOnVFX;

        public void Initialize(float delayToTurnCharacterIconOn, EventReference turnOnSymbolSFX)
        {
            if(character.CharacterProgression.AstreaHeartReached)
            {
                for (int i = 0; i < spriteRenderersToTurnOn.Length; i++)
                {
                    spriteRenderersToTurnOn[i].SetAlpha(1);
                }

                character.CharacterAchievement.ChampionAchievementData.Unlock();
            }
            else if(character == ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter)
            {
                // The delay comes from AstreasGate, so every icon uses the same timing; the VFX
                // depends on the VFX setting while the tween and sound always play.
                InvokeAlternatives.Invoke(this, delayToTurnCharacterIconOn, delegate ()
                {
                    if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
                    {
                        characterIconTurnOnVFX.SetActive(true);
                    }

                    doTweenAnimation.DOPlay();
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(turnOnSymbolSFX);
                });
            }
        }
	}
}
