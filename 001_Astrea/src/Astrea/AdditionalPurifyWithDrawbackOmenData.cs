/*
 * Adds a fixed amount to each purify value, either to the player's outgoing purify or to the
 * purify enemies receive, with a serialized flag choosing which. Initialize builds one adder
 * delegate and puts it in the matching list on the PurifyOmensHandler singleton before the base
 * start-of-battle setup runs. OmenRemoved takes the same delegate out of the same list. The
 * description follows the flag too: the enemy-side wording or the zenith-ring deal-purify wording,
 * followed by the base description on a new line.
 */
using System;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using Event = GalreNia.Variables.Event;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Any/AdditionalPurifyWithDrawback Omen Data", fileName = "AdditionalPurifyWithDrawbackOmenData")]
    public class AdditionalPurifyWithDrawbackOmenData : OnStartOfBattleOmenData
    {
        [HeaderAttribute("Additional Purify With Drawback Omen Data")]
        [SerializeField]
        private int additionalPurifyAmount;
        
        [SerializeField, HideIf("increasePurifyReceived")]
        private ZenithRingOmenData zenithRingOmenData;
        
        [SerializeField, HideIf("increasePurifyReceived")]
        private OmenDescriptionIDReferences omenDescriptionIDReferences;
        
        [SerializeField] 
        private bool increasePurifyReceived;
        
        [SerializeField, ShowIf("increasePurifyReceived")]
        private IncreasePurifyReceivedByEnemiesOmenData increasePurifyReceivedByEnemiesOmenData;

        /// <summary>
        /// Stored so OmenRemoved can remove the exact delegate instance that Initialize added,
        /// since removing a delegate from a list matches that instance.
        /// </summary>
        private Func<int, int> omenAdditionalPurifyAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            // With additionalPurifyAmount 2, a purify of 5 becomes 7.
            omenAdditionalPurifyAction = (purifyAmount) => purifyAmount + additionalPurifyAmount;

            // The flag picks the list here and again in OmenRemoved, so removal only undoes this
            // registration if the flag has not changed in between.
            if(increasePurifyReceived)
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnEnemyReceivePurifyModifierOmenActions.Add(omenAdditionalPurifyAction);
            }
            else
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyStartModifierOmenActions.Add(omenAdditionalPurifyAction);
            }
            
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            if(increasePurifyReceived)
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnEnemyReceivePurifyModifierOmenActions.Remove(omenAdditionalPurifyAction);
            }
            else
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyStartModifierOmenActions.Remove(omenAdditionalPurifyAction);
            }
            
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            if(increasePurifyReceived)
            {
                return increasePurifyReceivedByEnemiesOmenData.GetIncreasePurifyReceivedByEnemiesLocalizedString(additionalPurifyAmount)
                    + "\n" + base.OmenConvertedDescription();
            }
            else
            {
                // Only this branch capitalises the first letter, because the zenith-ring text is
                // otherwise placed at the start of a line.
                return zenithRingOmenData.GetDealAdditionalPurifyLocalizedDescription(additionalPurifyAmount).UppercaseFirst() + "\n"
                    + base.OmenConvertedDescription();
            }
        }
    }
}
