/*
 * An end-of-turn omen that changes the max hearts while held and fires its action only when at
 * least one companion is active. Initialize raises OnModifyMaxHearts with 2 and OmenRemoved raises
 * it with 3, each only when the run has no RestlessJourney run modifier, before setup and after
 * teardown. The overridden check skips turns with no companions. The queued action plays feedback
 * and fires the omen 0.3 seconds later.
 */
using System;
using GalreNia;
using GalreNia.Events;
using UnityEngine;
using Astrea.RunModifiers;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Hevelius/LacertianScepterOmenData", fileName = "LacertianScepterOmenData")]
    public class LacertianScepterOmenData : EndOfTurnOmenData
    {
        [HeaderAttribute("Lacertian Scepter Omen Data")]
        [SerializeField]
        protected CurrentCompanions currentCompanions;
        
        [SerializeField]
        private IntEvent OnModifyMaxHearts;

        public override void Initialize(OmenInstance omenInstance)
        {
            if(ReferenceSingleton<RunModifiersManager>.Instance.RestlessJourneyRunModifier == null)
            {
                // Raised before base.Initialize, so the heart change comes before the end-of-turn
                // check is registered.
                OnModifyMaxHearts.Raise(2);
            }
            base.Initialize(omenInstance);
        }

        public override Action GetOmenAction(OmenInstance omenInstance)
        {
            return () =>
            {
                omenInstance.ActivateOmenFeedback();
                // The 0.3 second delay lets the feedback start before the effect applies.
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.3f, () =>
                {
                    ActivateOmen();
                }); 
            };
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            if(ReferenceSingleton<RunModifiersManager>.Instance.RestlessJourneyRunModifier == null)
            {
                OnModifyMaxHearts.Raise(3);
            }
        }


        protected override Action GetOmenCheckActivationAction(OmenInstance omenInstance)
        {
            return () =>
            {
                // Companions are counted when the check runs at end of turn, not when the omen is
                // gained.
                if(currentCompanions.ActiveCompanions.Count == 0)
                {
                    return;
                }

                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenActions.Add(GetOmenAction(omenInstance));
            };
        }

        public override string OmenConvertedDescription()
        {
            var descriptionPartOne = GetOmenRawLocalizedDescription();

            // The end-of-turn phrase starts the second line, so the action text is lowercased to
            // continue the sentence.
            var descriptionPartTwo = GetEndOfPlayerTurnLocalizedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()
                + GetOmenConvertedDescriptionBattleAction().LowercaseFirst();

            return descriptionPartOne + "\n" + descriptionPartTwo;
        }
    }
}
