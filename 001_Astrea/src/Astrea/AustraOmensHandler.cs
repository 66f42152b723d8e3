/*
 * Acts as a hub of delegate slots through which omen effects hook into gameplay, reached as the
 * shared ReferenceSingleton instance. Other code assigns the Action and Func fields, and callers
 * go through the wrapper methods, which run the registered delegate or fall back to a neutral
 * result (false, 0 or null) when nothing is assigned. The fields are NonSerialized, so Unity never
 * saves them and every slot starts empty until something registers. The two bool flags are plain
 * public state that no method here reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class AustraOmensHandler : ReferenceSingleton<AustraOmensHandler>
    {
        [Header("Cellarius Omens")]
        [NonSerialized] public bool ApianLampOmenDataActive;
        
        [NonSerialized] public Action MeteorShieldOmenAction;
        [NonSerialized] public Action ActivateSafeCriticalOmenAction;
        [NonSerialized] public Action DeactivateSafeCriticalOmenAction;
        
        [NonSerialized] public bool HiveModuleOmenActive;
        [NonSerialized] public Func<int> HiveModuleOmenCriticalMultiplierAction;
        [NonSerialized] public Func<int> HiveModuleOmenChanceAction;
        
        [NonSerialized] public Func<VacuumWingsOmenData.VacuumWingsValues> VacuumWingsOmenActive;
        
        [NonSerialized] public Action<int> TempestPollenOmenAction;
        /// <summary>
        /// Created up front so ActivateOnDodgeOmen can loop without a null check; several handlers
        /// can coexist and run in list order.
        /// </summary>
        [NonSerialized] public List<Action<GameObject>> OnDodgeOmenActions = new List<Action<GameObject>>();
        
        public void ActivateOnDodgeOmen(GameObject unitThatDodged)
        {
            // Count is re-read on each pass, so a handler appended during the loop also runs in
            // the same call.
            for (int i = 0; i < OnDodgeOmenActions.Count; i++)
            {
                OnDodgeOmenActions[i](unitThatDodged);
            }
        }

        /// <summary>
        /// The delegate's presence doubles as the "omen owned" test: it fires the effect and
        /// returns true, or returns false having run nothing.
        /// </summary>
        public bool PlayerHaveActivateMeteorShieldOmenAndActivateIt()
        {
            if (MeteorShieldOmenAction != null)
            {
                MeteorShieldOmenAction();
                return true;
            }

            return false;
        }
        
        public void ActivateSafeCriticalOmen()
        {
            ActivateSafeCriticalOmenAction?.Invoke();
        }
        
        public void DeactivateSafeCriticalOmen()
        {
            DeactivateSafeCriticalOmenAction?.Invoke();
        }
        
        /// <summary>
        /// With no handler this yields a zero modifier, so callers can apply the result without
        /// checking first.
        /// </summary>
        public int IsHiveModuleOmenActivateGetCriticalChanceModifierAmount()
        {
            if (HiveModuleOmenChanceAction != null)
            {
                return HiveModuleOmenChanceAction();
            }

            return 0;
        }
        
        /// <summary>
        /// Any feedback comes only from the registered delegate; without one this returns 0 and
        /// plays nothing.
        /// </summary>
        public int IsHiveModuleOmenActivateGetCriticalMultiplierModifierAmountAndPlayFeedback()
        {
            if (HiveModuleOmenCriticalMultiplierAction != null)
            {
                return HiveModuleOmenCriticalMultiplierAction();
            }

            return 0;
        }
        
        /// <summary>
        /// Null means the omen is inactive, so callers must null-check before reading the values.
        /// </summary>
        public VacuumWingsOmenData.VacuumWingsValues IsVacuumWingsOmenActiveGetVacuumWingsValues()
        {
            if (VacuumWingsOmenActive != null)
            {
                return VacuumWingsOmenActive();
            }

            return null;
        }
    }
}
