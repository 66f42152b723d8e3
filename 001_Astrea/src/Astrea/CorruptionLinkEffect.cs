/*
 * Links an enemy effect to the unit that holds the corruption source. When this effect is
 * initialized on an owner, the linked CorruptionSourceCorruptionLinkEffect is added to the
 * corruption source with the same amount. When it is removed, that amount is subtracted again, or
 * the linked effect is removed outright if hideEffectValue is set. The description fills a
 * localized template with the target name, the source name, the amount and the inner effect's
 * name. Glossary calls, which have no owner or no amount, get their own handling.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptionLinkEffect", menuName = "Data/Battle/Effects/Enemy/CorruptionLink Effect")]
    public class CorruptionLinkEffect : Effect
    {
        private const string corruptedLinkWhileSentinelActiveID = "CorruptedLinkWhileSentinelActive";
        private const string corruptedSentinelID = "CorruptedSentinel";
        private const string corruptedAssistantID = "CorruptedAssistant_N";

        [Header("Corruption Link")]
        [SerializeField] private CorruptionSourceCorruptionLinkEffect effect;
        /// <summary>
        /// Shared lookup of the corrupted animals in battle, used to find the corruption source and
        /// the other sentinels.
        /// </summary>
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        /// <summary>
        /// When true, removal does nothing while any other non-source corrupted animal still has
        /// this effect active, so the source keeps the linked effect as long as one holder remains.
        /// </summary>
        [SerializeField] private bool checkIfOtherSentinelWithSameEffect;

        /// <summary>
        /// Exposed so CorruptionSourceCorruptionLinkEffect resolves the same localization keys.
        /// </summary>
        public string CorruptedSentinelID => corruptedSentinelID;
        public string CorruptedAssistantID => corruptedAssistantID;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string localizedDescription = localizationManager.GetLocalizedString(corruptedLinkWhileSentinelActiveID);
            // Fallback names kept when an owner is given but the scene is not a battle or the
            // owner has no CorruptedAnimalInitializer.
            string localizedTarget = "Corrupted Sentinel";
            string localizedCorruptionSource = "Corrupted Assembler";

            if (effectOwner != null)
            {
                // The component check keeps glossary owners without CorruptedAnimalInitializer
                // from throwing; such owners keep the fallback names.
                if (GameScenesUtils.IsBattleScene() && effectOwner.GetComponent<CorruptedAnimalInitializer>())//en glossary english es necesario que no explote
                {
                    CorruptedAnimalData corruptedAnimalData = effectOwner.GetComponent<CorruptedAnimalInitializer>().CorruptedAnimalData;

                    // Only the animal named CorruptedAssistant shows its own localized name; any
                    // other owner is shown as the generic sentinel.
                    if (corruptedAnimalData.CorruptedAnimalName == "CorruptedAssistant")
                    {
                        localizedTarget = corruptedAnimalData.GetLocalizedName();
                    }
                    else
                    {
                        localizedTarget = localizationManager.GetLocalizedString(corruptedSentinelID);
                    }

                    // When no corruption source is present in battle, the default name above is kept.
                    GameObject corruptionSource = currentCorruptedAnimals.GetCorruptionSource();

                    if (corruptionSource != null)
                        localizedCorruptionSource = corruptionSource.GetComponent<CorruptedAnimalInitializer>().CorruptedAnimalData.GetLocalizedName();
                }
            }
            else
            {
                // With no owner, both names come from localization keys instead of the fallback
                // literals.
                localizedTarget = localizationManager.GetLocalizedString(corruptedSentinelID);
                localizedCorruptionSource = localizationManager.GetLocalizedString("CorruptedAssembler_N");
            }

            // Glossary path: NO_VALUE means there is no amount, so the {2} placeholder and one
            // leading space are stripped and {3} is renumbered to {2}. For example, "X {0} {1} {2}
            // {3}" becomes "X {0} {1} {2}", and the effect name fills the third slot.
            if (amount == EffectsValues.NO_VALUE)//para el glossary hago esto nomas, por si quiero cambiar la descripcion de gloss ya esta, en english cortaba nomas sino en spanish empezaba con {3} {4} y por eso no me agregaban el efecto que transfiere el centinela
            {                                    //todo esto lo hago para poder corta desde el principio hasta {2}              
                localizedDescription = Smart.Format(localizedDescription.Replace(" {2}", "").Replace("{2}", "").Replace("{3}", "{2}"), localizedTarget, localizedCorruptionSource, effect.Effect.GetEffectName());
            }
            else
            {
                // Normal path: {0} target, {1} corruption source, {2} amount, {3} linked effect
                // name.
                localizedDescription = Smart.Format(localizedDescription, localizedTarget, localizedCorruptionSource, amount, effect.Effect.GetEffectName());
            }

            return localizedDescription;
        }

        /// <summary>
        /// Uses the corruption source without a null check, so one is expected to exist when this
        /// effect is initialized.
        /// </summary>
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            //le seteo el efecto a la cuerva corrupta o sea al owner de la corruption source
            currentCorruptedAnimals.GetCorruptionSource().GetComponent<UnitEffects>().AddEffect(effect, effectAmount);
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            Debug.Log("CORRUPTION LINK: " + effect.name + " " + effectAmount.ToString());

            // An early return leaves the source's linked effect untouched while another sentinel
            // still carries this link.
            if (checkIfOtherSentinelWithSameEffect)
            {
                List<GameObject> corruptedAnimals = currentCorruptedAnimals.GetCorruptedAnimalsNotCorruptionSource();

                for (int i = 0; i < corruptedAnimals.Count; i++)
                {
                    if (corruptedAnimals[i] != effectOwner)
                    {
                        if (corruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsEffectActive(this))
                        {
                            return;
                        }
                    }
                }
            }

            // With hideEffectValue set, the whole linked effect is removed from the source.
            // Otherwise only effectAmount is subtracted, mirroring what Initialize added.
            if (hideEffectValue)
            {
                Debug.Log("CORRUPTION LINK HIDE EFFECT VALUE: " + effect.name + " " + effectAmount.ToString());
                GameObject corruptionSource = currentCorruptedAnimals.GetCorruptionSource();

                // If no corruption source is present, nothing is changed.
                if (corruptionSource != null)
                    corruptionSource.GetComponent<UnitEffects>().RemoveEffect(effect);
            }
            else
            {
                GameObject corruptionSource = currentCorruptedAnimals.GetCorruptionSource();

                if (corruptionSource != null)
                    corruptionSource.GetComponent<UnitEffects>().DecreaseEffect(effect, effectAmount);
            }
        }
    }
}
