/*
 * The on-screen orb that carries one StarAbility asset. It forwards the rotation and turn hooks to
 * that asset, and on entering or activation it first plays a blink: a spawned VFX, a shader colour
 * tween and a punch scale. Initialize must run before any hook, since the forwards read the
 * assigned ability and the blink reads the cloned material.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class StarAbilityInstance : ZoomableInstance
    {
        [Header("VFX")]
        [SerializeField] private float blinkDuration;
        [SerializeField] private AnimationCurve blinkCurve;
        [SerializeField] private float punchScaleAmount;
        [SerializeField] private float punchDuration;
        [SerializeField] private GameObject defaultVFXPrefab;
        
        [Header("Components")]
        [SerializeField] private Image starImage;

        private StarAbility starAbility;
        private float currentAngle;
        
        private bool overrideOrbVfx;
        private GameObject overrideOrbVfxPrefab;        

        public StarAbility StarAbility => starAbility;

        public float CurrentAngle => currentAngle;

        /// <summary>
        /// The angle is in degrees, and OrionAstrarium tweens from it on the next move.
        /// </summary>
        public void SetCurrentAngle(float currentAngle)
        {
            this.currentAngle = currentAngle;
        }

        public void OnOverrideOrbVFXPrefab(GameObject overrideOrbVfxPrefab)
        {
            // Until OnResetOverrideOrbVFXPrefab is called, every blink spawns the override prefab
            // instead of the default one.
            overrideOrbVfx = true;
            this.overrideOrbVfxPrefab = overrideOrbVfxPrefab;
        }
        
        public void OnResetOverrideOrbVFXPrefab()
        {
            overrideOrbVfx = false;
            overrideOrbVfxPrefab = null;
        }
        
        public void Initialize(StarAbility starAbility)
        {
            this.starAbility = starAbility;
            // Cloning the material gives this orb its own copy, so tweening _ColorBlend does not
            // change other images that share the original.
            starImage.material = Object.Instantiate(starImage.material);
        }
        
        public override void InitializeActionDescriptionPanel()
        {
            actionDescriptionPanel.InitializeStarAbility(starAbility);
        }
        
        public void OnEnteringStar()
        {
            BlinkOrb();
            starAbility.OnEnteringStar();
        }

        /// <summary>
        /// The exit and turn hooks forward without a blink.
        /// </summary>
        public void OnExitingStar()
        {
            starAbility.OnExitingStar();
        }

        public void OnEndTurnStarAbility()
        {
            starAbility.OnEndTurnStarAbility();
        }

        public void OnStartTurnStarAbility()
        {
            starAbility.OnStartTurnStarAbility();
        }
        
        public void OnActivateStarAbility()
        {
            BlinkOrb();
            starAbility.OnActivateStarAbility();
        }

        private void BlinkOrb()
        {
            ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(overrideOrbVfx ? overrideOrbVfxPrefab : defaultVFXPrefab, transform.position, 3f);            
            StartCoroutine(starImage.material.TweenFloatProperty("_ColorBlend", 0, 1, blinkDuration, blinkCurve));
            transform.DOPunchScale(Vector3.one * punchScaleAmount, punchDuration);
        }
    }
}
