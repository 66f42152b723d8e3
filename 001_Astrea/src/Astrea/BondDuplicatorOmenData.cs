/*
 * Hooks a delegate into the Hevelius omen handler. When a link effect from a player source lands
 * on one companion while exactly two companions are active, the delegate plays this omen's
 * feedback and adds the same effect and amount to the other companion. Initialize runs base setup
 * and then installs the delegate, and OmenRemoved clears the handler slot. The description joins
 * this omen's localized text with the start-of-battle text from the base class.
 */
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BondDuplicatorOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/BondDuplicator Omen Data")]
    public class BondDuplicatorOmenData : OnStartOfBattleOmenData
    {
        [Header("Link Duplicate Omen")]
        [SerializeField] private CurrentCompanions currentCompanions = default;
        /// <summary>
        /// Holds the delegate that gets installed into the handler; NonSerialized keeps it out of
        /// the asset.
        /// </summary>
        [NonSerialized] private Action<HeveliusLinkEffect, int, GameObject, GameObject> linkDuplicateOmenAction = default;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);
            // The lambda captures omenInstance, so feedback plays on the instance passed to the
            // latest Initialize call.
            linkDuplicateOmenAction = new Action<HeveliusLinkEffect, int, GameObject, GameObject>((HeveliusLinkEffect linkEffect, int effectAmount, GameObject effectOwner, GameObject source) =>
            {
                // With exactly two active companions GetOtherCompanion has a single answer; with
                // any other count nothing is duplicated.
                if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) && currentCompanions.ActiveCompanions.Count == 2) // Max index 1.
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    currentCompanions.GetOtherCompanion(effectOwner).GetComponent<UnitEffects>().AddEffect(linkEffect, effectAmount, true, true);
                }
            });
            // The handler has a single slot, so this assignment replaces any delegate set earlier.
            ReferenceSingleton<HeveliusOmensHandler>.Instance.LinkDuplicateAction = linkDuplicateOmenAction;
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            // Clearing the slot stops duplication once this omen is gone.
            ReferenceSingleton<HeveliusOmensHandler>.Instance.LinkDuplicateAction = null;
        }

        public override string OmenConvertedDescription()
        {
            string omenLocalizedDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(omenIDDescription);
            string startOfBattleLocalizedDescription = base.OmenConvertedDescription();
            // For localized texts "A" and "B" this returns "A\nB".
            return omenLocalizedDescription + "\n" + startOfBattleLocalizedDescription;
        }
    }
}
