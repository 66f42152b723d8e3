/*
 * Base for omens that fire once at battle start. Initialize builds an action that plays the omen
 * feedback and calls ActivateOmen after a 0.6-second delayed call. It then adds that action to one
 * of two start-of-battle lists on the shared handler, chosen by activeOmenBeforeSaviorPendant.
 * OmenRemoved removes whatever delegate omenAction holds from the same list. Subclasses set their
 * own omenAction before calling AddToStartOfBattleOmenActions, and they build their text from the
 * protected description helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using GalreNia;
using GalreNia.Variables;
using GalreNia.Utils;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnStartOfBattleOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnStartOfBattle Omen Data")]
    public class OnStartOfBattleOmenData : OmenData
    {
        [Header("OnStartOfBattle Omen")]
        [SerializeField] bool activeOmenBeforeSaviorPendant;
        /// <summary>
        /// When set, the description gains an extra localized IgnoresHollowSkin line.
        /// </summary>
        [SerializeField] bool brightfulStone;

        /// <summary>
        /// This field is shared with subclasses. The delegate it holds when
        /// AddToStartOfBattleOmenActions runs is the one added, and OmenRemoved later removes that
        /// same instance.
        /// </summary>
        protected Action omenAction;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                // StartOfBattleOmenAction builds a new inner delegate on each run, and the
                // delegate is invoked immediately.
                var actions = StartOfBattleOmenAction(omenInstance);
                actions();
            };
            AddToStartOfBattleOmenActions();
        }
        
        protected Action StartOfBattleOmenAction(OmenInstance omenInstance)
        {
            return () =>
            {
                omenInstance.ActivateOmenFeedback();
                ReferenceSingleton<CoroutineHandler>.Instance.InvokeAlternatives(0.6f, () =>
                {
                    ActivateOmen();
                });
            };
        }

        /// <summary>
        /// This adds whatever omenAction holds at call time, so omenAction must be assigned first.
        /// </summary>
        protected void AddToStartOfBattleOmenActions()
        {
            if (activeOmenBeforeSaviorPendant)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfBattleBeforeSaviorPendantOmenActions.Add(omenAction);
            }
            else
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfBattleOmenActions.Add(omenAction);
            }
        }
        
        public override void OmenRemoved()
        {
            if (activeOmenBeforeSaviorPendant)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfBattleBeforeSaviorPendantOmenActions.Remove(omenAction);
            }
            else
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfBattleOmenActions.Remove(omenAction);
            }
        }
        
        public override string OmenConvertedDescription()
        {
            return GetStartOfBattleFormatedDescription();
        }

        protected string GetStartOfBattleFormatedDescription()
        {
            var omenStartOfBattleString = GetStartOfBattleLocalizedDescription();
            // This calls the OmenData text directly, which skips this class's own override.
            var endOfBattleConvertedDescriptionDescription = base.OmenConvertedDescription();
            return omenStartOfBattleString + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + 
                   endOfBattleConvertedDescriptionDescription + (brightfulStone ? "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("IgnoresHollowSkin") : "");
        }

        /// <summary>
        /// Subclasses call this to get the base OmenData text without the start-of-battle prefix or
        /// the IgnoresHollowSkin line.
        /// </summary>
        protected string GetOmenConvertedDescriptionWithoutStartOfBattleDescription()
        {
            return base.OmenConvertedDescription();
        }
        
        public string GetStartOfBattleLocalizedDescription()
        {
            return localizationManager.GetLocalizedStartOfBattle();
        }
    }
}
