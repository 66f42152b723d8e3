/*
 * Base omen logic asset. The description is the localized string for omenLogicDescriptionID, and
 * the battle action and value are ignored. ActivateOmen does nothing here, and GetTargets returns
 * a new empty list on each call. Subclasses override these to give the logic an effect.
 */
using System.Collections.Generic;
using Events;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using System;
using Astrea.BattleActions;
using JetBrains.Annotations;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/Omen Logic")]
    public class OmenLogic : ScriptableObject {

        #region Variables

        [Header("Omen Logic Description ID")]
        [SerializeField] protected string omenLogicDescriptionID;
        #endregion
 
        #region Get Description
        public virtual string GetLocalizedOmenLogicDescription(BattleAction battleAction, int actionValue)
        {
            // Subclasses use this string as a Smart.Format template and fill in their own
            // arguments.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(omenLogicDescriptionID);
        }
        #endregion

   
        #region Action

        /// <summary>
        /// A plain OmenLogic asset has no effect when activated.
        /// </summary>
        public virtual void ActivateOmen(BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
        }

        public virtual List<GameObject> GetTargets()
        {
            return new List<GameObject>();
        }
        #endregion
    }
}
