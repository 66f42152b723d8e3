/*
 * Provides the Hevelius omen hooks on a shared ReferenceSingleton: omen code assigns the delegate
 * fields and game code triggers them through these methods. Each wrapper skips silently when its
 * slot is empty. IsGlowingReactorOmenActive both tests and fires its effect, and
 * ActivateCarapaceVorpalPlate also depends on the map handler's battle-setup state. Several slots,
 * including the two light-shield actions, have no wrapper here.
 */
using System;
using UnityEngine;

namespace Astrea
{
    public class HeveliusOmensHandler : ReferenceSingleton<HeveliusOmensHandler>
    {
        [NonSerialized] public Action GlowingReactorOmenAction;
        [NonSerialized] public Action GlowingReactorBarrierLightShieldOmenAction;
        [NonSerialized] public Action GlowingReactorIncorruptibleLightShieldOmenAction;
        [NonSerialized] public Action EnergyAbsorberOmenAction;
        [NonSerialized] public Action<HeveliusLinkEffect, int, GameObject, GameObject> LinkDuplicateAction;
        [NonSerialized] public Action CarapaceVorpalPlateAction;
        [NonSerialized] public Action<GameObject, int> OnEnemyCorruptionBlockedAction;
        [NonSerialized] public Action<GameObject> ShiningApparatusOmenAction;
        [NonSerialized] public Action StaffCapacitorFeedbackAction;

        /// <summary>
        /// Checking also fires the effect, so calling this twice triggers the reactor twice; false
        /// means nothing ran.
        /// </summary>
        public bool IsGlowingReactorOmenActive()
        {
            if (GlowingReactorOmenAction != null)
            {
                GlowingReactorOmenAction();
                return true;
            }

            return false;
        }

        public void ActivateEnergyAbsorberOmen()
        {
            if (EnergyAbsorberOmenAction != null)
            {
                EnergyAbsorberOmenAction();
            }
        }
        
        /// <summary>
        /// Forwards all four arguments untouched to the single registered handler.
        /// </summary>
        public void ActivateLinkDuplicateAction(HeveliusLinkEffect heveliusLinkEffect, int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (LinkDuplicateAction != null)
            {
                LinkDuplicateAction(heveliusLinkEffect, effectAmount, effectOwner, source);
            }
        }
        
        public void ActivateCarapaceVorpalPlate()
        {
            // Outside battle setup the call is dropped, not deferred, even when a handler is
            // assigned.
            if (ReferenceSingleton<AssetsReference>.Instance.MapHandler.IsBattleSetup)
            {
                CarapaceVorpalPlateAction?.Invoke();
            }
        }
        
        public void OnEnemyCorruptionBlocked(GameObject enemyTarget, int corruptionBlockedAmount)
        {
            OnEnemyCorruptionBlockedAction?.Invoke(enemyTarget, corruptionBlockedAmount);
        }

        public void OnSentinelsCorruptedActivateShiningApparatus(GameObject sentinelTarget)
        {
            ShiningApparatusOmenAction?.Invoke(sentinelTarget);
        }
    }
}
