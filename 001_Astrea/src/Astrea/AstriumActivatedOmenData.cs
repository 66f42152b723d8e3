/*
 * Base for omens that fire on an astrium effect. Initialize asks the subclass for an action
 * through GetOmenAction and adds it to OrionOmensHandler's shared list, and OmenRemoved takes that
 * same delegate out again.
 */
using GalreNia.BaseClasses;
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Astrea;

namespace Astrea
{
    public class AstriumActivatedOmenData : OmenData
    {
        [Header("Astrium Activated Omen")]
        [SerializeField] protected AstriumEffect astriumEffect;

        /// <summary>
        /// Kept so removal can pass the exact delegate instance that was added; NonSerialized keeps
        /// it out of the saved asset.
        /// </summary>
        [NonSerialized] Action omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = GetOmenAction(omenInstance);
            ReferenceSingleton<OrionOmensHandler>.Instance.AstriumActivatedOmenActions.Add(omenAction);
        }

        protected virtual Action GetOmenAction(OmenInstance omenInstance)
        {
            return null;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<OrionOmensHandler>.Instance.AstriumActivatedOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            string omenDescription = base.OmenConvertedDescription();
            return Smart.Format(localizationManager.GetLocalizedWhenTriggered(), astriumEffect.GetEffectName(), omenDescription);
        }
    }
}
