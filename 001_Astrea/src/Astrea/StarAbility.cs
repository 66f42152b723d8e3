/*
 * Base asset for an orb's star ability. It builds localized texts from starAbilityID and exposes
 * empty hooks for subclasses to override, which OrionAstrarium and StarAbilityInstance call as the
 * orbs rotate, activate and pass turns. The asset also carries effects, tags, a sprite and an
 * optional sound played through PlaySFX.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    public class StarAbility : ScriptableObject
    {
        private const string orbRequirementID = "OrbRequirement";
        
        [Header("Description ID")]
        [SerializeField] private string starAbilityID;
        
        [Header("Effects and Tags")]
        [SerializeField] private Effect[] effects;
        [SerializeField] private Tag[] tags;

        [Header("StarAbilityReference")]
        [SerializeField] private StarAbilityReference starAbilityReference;

        [Header("Sprite")]
        [SerializeField] private Sprite starAbilitySprite;

        [Header("SFX")]
        [NaughtyAttributes.HorizontalLine(2, NaughtyAttributes.EColor.Black)]
        [SerializeField] private bool enableSFX;
        [SerializeField] [NaughtyAttributes.ShowIf("enableSFX")] private FMODUnity.EventReference actionSFX;

        public string StarAbilityID => starAbilityID;
        public Effect[] Effects => effects;
        public Tag[] Tags => tags;
        public Sprite StarAbilitySprite => starAbilitySprite;

        public string GetLocalizedName(bool addActiveOrb = false)
        {
            string baseText = GetLocalizedNameWithoutModifiers();
            // The active-orb suffix is added only when requested and when this asset is the value
            // currently held in starAbilityReference, compared by reference.
            if (addActiveOrb && starAbilityReference.Value == this)
            {
                baseText += ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ActiveOrb");
            }
            return baseText;
        }        
         
        public string GetLocalizedNameWithoutModifiers()
        {
            // The name key is the ID with the suffix _N, so an ID of Foo reads the key Foo_N.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(starAbilityID + "_N");
        }
        /// <summary>
        /// The base returns an empty string; subclasses that describe themselves override it.
        /// </summary>
        public virtual string GetLocalizedDescription()
        {
            return "";
        }

        protected string GetCastOrbLocalizedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("CastOrbFormmat");
        }

        public virtual string GetLocalizedRequirement()
        {
            // The OrbRequirement string is the template: the localized name fills placeholder 0
            // and the raw ID fills placeholder 1.
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(orbRequirementID), GetLocalizedNameWithoutModifiers(), starAbilityID);            
        }
        
        public virtual void Initialize()
        {
        }
        
        public virtual void OnEnteringStar()
        {
        }
        
        public virtual void OnExitingStar()
        {
        }
        
        public virtual void OnEndTurnStarAbility()
        {
        }
        
        public virtual void OnStartTurnStarAbility()
        {
        }
        
        public virtual void OnActivateStarAbility()
        {
        }
        
        public void PlaySFX()
        {
            if (enableSFX)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(actionSFX);
            }
        }
        
    }
}
