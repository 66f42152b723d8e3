/*
 * Drives the fire-themed HUD widget that shows the Soul Heat value: a counter text and six
 * particle systems that build from a calm flame at 0 to a full blaze at 10. Start resets the
 * counter silently and draws the first state; after that, each public On handler either redraws
 * from the current value or shuts the effect down. Colours blend smoothly with the value and
 * sparks blend between the 6 and 9 settings. Smoke, glow and bursts change only at the values 0,
 * 3, 6 and 10 and keep their last settings in between. With isEvilSoulHeat set, the shown value
 * comes from the EvilSoulHeat asset instead.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine.UI;

namespace Astrea
{
    public class SoulHeatHUD : MonoBehaviour
    {
        // Private references
        [Header("VFX: Soul Heat 0")]
        [SerializeField] Color[] fireColorSoulHeatZero;
        [SerializeField] Color backgroundFireColorSoulHeatZero;
        [SerializeField] float glowEmissionSoulHeatZero;
        [SerializeField] float glowSizeSoulHeatZero;
        [Header("VFX: Soul Heat 3")]
        [SerializeField] Color[] smokeColorSoulHeatThree;
        [SerializeField] float smokeEmissionSoulHeatThree;
        [Header("VFX: Soul Heat 6")]
        [SerializeField] float stylizedSparksEmissionSoulHeatSix;
        [SerializeField] Color[] smokeColorSoulHeatSix;
        [SerializeField] float fireSparksEmissionSoulHeatSix;
        [Header("VFX: Soul Heat 9")]
        [SerializeField] float stylizedSparksEmissionSoulHeatNine;
        [SerializeField] float fireSparksEmissionSoulHeatNine;
        [Header("VFX: Soul Heat 10")]
        [SerializeField] Color[] fireColorSoulHeatTen;
        [SerializeField] Color backgroundFireColorSoulHeatTen;
        [SerializeField] float stylizedSparksEmissionSoulHeatTen;
        [SerializeField] Color[] smokeColorSoulHeatTen;
        [SerializeField] float smokeEmissionSoulHeatTen;
        [SerializeField] float fireSparksEmissionSoulHeatTen;
        [SerializeField] short[] fireSparksBurstCountSoulHeatTen;
        [SerializeField] float glowEmissionSoulHeatTen;
        [SerializeField] float glowSizeSoulHeatTen;
        
        [Header("VFX Components")]
        [SerializeField] ParticleSystem fire;
        [SerializeField] ParticleSystem stylizedSparks;
        [SerializeField] ParticleSystem smoke;
        [SerializeField] ParticleSystem backgroundFire;
        [SerializeField] ParticleSystem fireSparks;
        [SerializeField] ParticleSystem glow;

        [Header("Soul Heat")]
        [SerializeField] SoulHeat soulHeat;
        [SerializeField] bool isEvilSoulHeat;
        [ShowIf("isEvilSoulHeat")][SerializeField] EvilSoulHeat evilSoulHeat;

        [Header("Components")]
        [SerializeField] TextMeshProUGUI soulHeatCounterText;
        [SerializeField] DOTweenAnimation soulHeatCounterDoTweenAnimation;

        /// <summary>
        /// Chosen on every read, so isEvilSoulHeat switches the source for both text and VFX;
        /// evilSoulHeat must be assigned when it is on.
        /// </summary>
        int soulHeatCounter => isEvilSoulHeat ? evilSoulHeat.EvilSoulHeatCounter : soulHeat.SoulHeatCounter;
        /// <summary>
        /// Colour blend factor. It is always divided by the normal SoulHeat maximum, even for the
        /// evil counter, and clamped: 5 of 10 gives 0.5, and any value above the maximum gives 1.
        /// </summary>
        float soulHeatInterpolation => Mathf.Clamp(soulHeatCounter / (float)soulHeat.MaxSoulHeat, 0f, 1f);

        void Start()
        {
            // Set Soul Heat counter to 0 and update VFX
            if (isEvilSoulHeat)
            {
                evilSoulHeat.ResetSoulHeat();
            }
            // Clears the inner warmth flag on the asset, then resets the normal counter without
            // the zero sound. That reset still does nothing when the current character isn't
            // Sothis or when the player's inner warmth is active.
            soulHeat.innerWarmthEffectActive = false;
            soulHeat.ResetSoulHeat(false, true);

            UpdateSoulHeatCounterText();
            UpdateSoulHeatVFX();
        }

        #region Soul Heat VFX

        /// <summary>
        /// Redraws text and VFX from the current counter; the evil-variant handler below uses the
        /// same redraw.
        /// </summary>
        public void OnUpdateSoulHeatHUD()
        {
            UpdateSoulHeatCounterText();
            UpdateSoulHeatVFX();
        }

        public void OnPlayerCompletelyCorruptedAnimation()
        {
            DisableSoulHeatHUD();
        }

        public void OnUpdateEvilSoulHeatHUD()
        {
            OnUpdateSoulHeatHUD();
        }

        public void OnCorruptedSothisPurified()
        {
            DisableSoulHeatHUD();
        }
        
        public void OnStoreAllCorruptedAnimalsPurified()
        {
            // Removes the whole parent object after a quarter-second delay, not just this
            // component.
            Destroy(transform.parent.gameObject, 0.25f);
        }

        /// <summary>
        /// Sets every emission rate to zero and replaces the first burst of the two bursting
        /// systems with a zero-count burst, so no new particles spawn while those already alive
        /// finish. Then it hides the counter text.
        /// </summary>
        void DisableSoulHeatHUD()
        {
            var fireEmissionModule = fire.emission;
            fireEmissionModule.rateOverTime = 0;
            var stylizedSparksEmissionModule = stylizedSparks.emission;
            stylizedSparksEmissionModule.rateOverTime = 0;
            var smokeEmissionModule = smoke.emission;
            smokeEmissionModule.rateOverTime = 0;
            var backgroundFireEmissionModule = backgroundFire.emission;
            backgroundFireEmissionModule.rateOverTime = 0;
            backgroundFireEmissionModule.SetBurst(0, new ParticleSystem.Burst(0, 0, 0, 1, 0.01f));
            var fireSparkssEmissionModule = fireSparks.emission;
            fireSparkssEmissionModule.rateOverTime = 0;
            fireSparkssEmissionModule.SetBurst(0, new ParticleSystem.Burst(0, 0, 0, 1, 0.01f));
            var glowEmissionModule = glow.emission;
            glowEmissionModule.rateOverTime = 0;

            soulHeatCounterText.gameObject.SetActive(false);
        }

        void UpdateSoulHeatCounterText()
        {
            soulHeatCounterText.SetText(soulHeatCounter.ToString());
        }

        void UpdateSoulHeatVFX()
        {
            // Restarting before playing replays the counter's tween from its start on every update
            // instead of continuing a run in progress.
            soulHeatCounterDoTweenAnimation.DORestart();
            soulHeatCounterDoTweenAnimation.DOPlay();

            var smokeMainModule = smoke.main;
            var smokeEmissionModule = smoke.emission;
            var fireSparksEmissionModule = fireSparks.emission;
            var glowMainModule = glow.main;
            var glowEmissionModule = glow.emission;

            // Fire and background colours are blended on every update, whatever the value.
            SetFireStartingColorInterpolating();
            SetBackgroundFireStartingColorInterpolating();
            
            // Values 6 through 9 blend sparks between the six and nine settings; 10 is excluded
            // because its own branch below sets fixed values. Values above 10 also land here, and
            // since Mathf.Lerp clamps its factor they get the nine settings.
            if (soulHeatCounter >= 6 && soulHeatCounter != 10)
            {
                SetStylizedSparksEmissionInterpolating();
                SetFireSparksEmissionInterpolating();
            }

            // Only these exact values change smoke, glow and bursts, so a jump from 2 to 4 skips
            // the 3 settings and keeps whatever was set last.
            if (soulHeatCounter == 0)
            {
                var stylizedSparksEmissionModule = stylizedSparks.emission;
                stylizedSparksEmissionModule.rateOverTime = 0;
                smokeEmissionModule.rateOverTime = 0;
                // Keeps the existing rate curve but sets its constant to zero, then swaps the
                // first burst for one that emits no particles.
                fireSparksEmissionModule.rateOverTime = new ParticleSystem.MinMaxCurve(0, fireSparksEmissionModule.rateOverTime.curve);
                fireSparksEmissionModule.SetBurst(0, new ParticleSystem.Burst(0, 0, 0, 1, 0.01f));
                glowMainModule.startSize = glowSizeSoulHeatZero;
                glowEmissionModule.rateOverTime = glowEmissionSoulHeatZero;
            }
            else if (soulHeatCounter == 3)
            {
                SetSmokeStartingColor(smokeColorSoulHeatThree);
                smokeEmissionModule.rateOverTime = smokeEmissionSoulHeatThree;
            }
            else if (soulHeatCounter == 6)
            {
                SetSmokeStartingColor(smokeColorSoulHeatSix);
            }
            else if (soulHeatCounter == 10)
            {
                var stylizedSparksEmissionModule = stylizedSparks.emission;
                stylizedSparksEmissionModule.rateOverTime = stylizedSparksEmissionSoulHeatTen;
                smokeEmissionModule.rateOverTime = smokeEmissionSoulHeatTen;
                SetSmokeStartingColor(smokeColorSoulHeatTen);
                fireSparksEmissionModule.rateOverTime = new ParticleSystem.MinMaxCurve(fireSparksEmissionSoulHeatTen, fireSparksEmissionModule.rateOverTime.curve);
                // Burst fires once at time 0 with a particle count between the two configured
                // entries.
                fireSparksEmissionModule.SetBurst(0, new ParticleSystem.Burst(0, fireSparksBurstCountSoulHeatTen[0], fireSparksBurstCountSoulHeatTen[1], 1, 0.01f));
                glowMainModule.startSize = glowSizeSoulHeatTen;
                glowEmissionModule.rateOverTime = glowEmissionSoulHeatTen;
            }
        }

        void SetFireStartingColorInterpolating()
        {
            var fireMainModule = fire.main;
            var fireStartingColorInterpolating1 = Color.Lerp(fireColorSoulHeatZero[0], fireColorSoulHeatTen[0], soulHeatInterpolation);
            var fireStartingColorInterpolating2 = Color.Lerp(fireColorSoulHeatZero[1], fireColorSoulHeatTen[1], soulHeatInterpolation);
            fireMainModule.startColor = new ParticleSystem.MinMaxGradient(fireStartingColorInterpolating1, fireStartingColorInterpolating2)
            {
                mode = ParticleSystemGradientMode.TwoColors
            };
        }

        void SetStylizedSparksEmissionInterpolating()
        {
            // With a maximum of 10 this equals (counter - 6) / 3: 6 gives 0, 7 gives 0.33 and 9
            // gives 1, so the rate moves from the six value to the nine value.
            var alpha = ((soulHeat.MaxSoulHeat - 1) - soulHeatCounter - 3) / -3f; // where a will be 0f, 0.33f, 0.666f, 1f
            var stylizedSparksEmissionInterpolating = Mathf.Lerp(stylizedSparksEmissionSoulHeatSix, stylizedSparksEmissionSoulHeatNine, alpha);
            var stylizedSparksEmissionModule = stylizedSparks.emission;
            stylizedSparksEmissionModule.rateOverTime = stylizedSparksEmissionInterpolating;
        }

        /// <summary>
        /// Called only at the values 3, 6 and 10; between them the smoke keeps its last colours.
        /// </summary>
        void SetSmokeStartingColor(Color[] colors)
        {
            var smokeMainModule = smoke.main;
            smokeMainModule.startColor = new ParticleSystem.MinMaxGradient(colors[0], colors[1])
            {
                mode = ParticleSystemGradientMode.TwoColors
            };
        }

        void SetBackgroundFireStartingColorInterpolating()
        {
            var backgroundFireMainModule = backgroundFire.main;
            var backgroundFireStartingColorInterpolating = Color.Lerp(backgroundFireColorSoulHeatZero, backgroundFireColorSoulHeatTen, soulHeatInterpolation);
            backgroundFireMainModule.startColor = backgroundFireStartingColorInterpolating;
        }

        void SetFireSparksEmissionInterpolating()
        {
            // Same factor as the stylized sparks. The existing rate curve is kept and only its
            // constant is replaced.
            var alpha = ((soulHeat.MaxSoulHeat - 1) - soulHeatCounter - 3) / -3f; // where a will be 0f, 0.33f, 0.666f, 1f
            var fireSparksEmissionInterpolating = Mathf.Lerp(fireSparksEmissionSoulHeatSix, fireSparksEmissionSoulHeatNine, alpha);
            var fireSparksEmissionModule = fireSparks.emission;
            fireSparksEmissionModule.rateOverTime = new ParticleSystem.MinMaxCurve(fireSparksEmissionInterpolating, fireSparksEmissionModule.rateOverTime.curve);
        }
        #endregion
    }
}
