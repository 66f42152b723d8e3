/*
 * Keeps the hooks for several omens and exposes methods that game code calls to run them or to ask
 * whether they are in play. An omen counts as active when its delegate slot is non-null. Some
 * Is... methods also fire a linked action as part of the check. The astrium list is broadcast to
 * every entry in index order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Astrea {
    public class OrionOmensHandler : ReferenceSingleton<OrionOmensHandler>
    {
        [NonSerialized]
        public List<Action> AstriumActivatedOmenActions = new List<Action>();
        [NonSerialized]
        public bool CrystallizedMemoryOmenActive = false;
        [NonSerialized]
        public Func<int, int> PlatinumStarOmenAction;
        [NonSerialized]
        public Func<int, int> PlatinumStarDevotionOmenAction;
        [NonSerialized]
        public Action ShootingStarOmenAction;
        [NonSerialized]
        public Action ShootingStarOmenFeedbackAction;
        [NonSerialized]
        public Action MirrorOfThoughtOmenAction;
        [NonSerialized]
        public Action OnDeactivatingKarmicOrbMirrorOfThoughtOmenAction;
        [NonSerialized]
        public Action HeartFragmentMovingAction;
        [NonSerialized]
        public Action HeartFragmentStartOfBattleAction;
        [NonSerialized]
        public Func<int, int> GravitationalReagentOmenAction;
        [NonSerialized]
        public Action ConstellationBeadsOmenAction;

        public void ActivateAstriumActivatedOmens()
        {
            for (int i = 0; i < AstriumActivatedOmenActions.Count; i++)
            {
                AstriumActivatedOmenActions[i]();
            }
        }

        public void OnActivateShootingStarOmen()
        {
            ShootingStarOmenAction?.Invoke();
        }

        /// <summary>
        /// Activity means ShootingStarOmenAction is set. ShootingStarOmenFeedbackAction is invoked
        /// only when the caller asks for feedback, and without a null check, so it must be assigned
        /// whenever ShootingStarOmenAction is and feedback is requested.
        /// </summary>
        public bool IsShootingStarOmenActive(bool activateFeedback = false)
        {
            bool isActive = ShootingStarOmenAction != null;
            if (isActive && activateFeedback)
            {
                ShootingStarOmenFeedbackAction();
            }
            return isActive;
        }

        public void OnActivateMirrorOfThoughtOmen()
        {
            MirrorOfThoughtOmenAction?.Invoke();
        }

        public void OnDeactivatingKarmicOrbActivateMirrorOfThoughtOmen()
        {
            OnDeactivatingKarmicOrbMirrorOfThoughtOmenAction?.Invoke();
        }

        public void ActivateHeartFragmentMovingOmen()
        {
            HeartFragmentMovingAction?.Invoke();
        }

        /// <summary>
        /// Checking also triggers: when the start-of-battle action is set, it runs before true is
        /// returned, and each call runs it again.
        /// </summary>
        public bool IsHeartFragmentActiveAndActivateStartOfBattle()
        {
            bool isActive = HeartFragmentStartOfBattleAction != null;
            if (isActive)
            {
                HeartFragmentStartOfBattleAction();
            }
            return isActive;
        }
    }
}
