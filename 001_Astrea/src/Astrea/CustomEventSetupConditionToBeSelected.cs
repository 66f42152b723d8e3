/*
 * Decides whether an event may be offered by running a chain of optional checks against the
 * current run, all read through the AssetsReference singleton. A check is skipped when its list is
 * empty, its flag is false or its count is zero. The first check that fails returns false; passing
 * every check, or enabling none, returns true. The method is virtual, so subclasses can add their
 * own checks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CustomEventSetupConditionToBeSelected", menuName = "Data/BattleSceneSetups/Events/CustomEventSetupConditionToBeSelected", order = 0)]
    public class CustomEventSetupConditionToBeSelected : ScriptableObject
    {
        [Header("Blessings")]
        [SerializeField] private List<OmenData> blessingsThatMuteEventWhenPlayerHasAnyOfThem = new List<OmenData>();
        [SerializeField] private List<OmenData> blessingsThatMuteEventWhenPlayerHasAllOfThem = new List<OmenData>();

        [Header("Dice Pool")]
        [SerializeField] private bool anyDiceOnPool;
        [SerializeField] private bool anyStarterDieOnPool;
        [SerializeField] private bool atLeastOneDieThatIsNotAStarterOnPool;
        [SerializeField] private int atLeastXDieThatIsNotAStarterOnPool;

        [Header("Sentinel")]
        [SerializeField] private bool haveAtLeastOneSentinel;

        protected AssetsReference assetsReference { get { return ReferenceSingleton<AssetsReference>.Instance; } }

        public virtual bool CheckConditionToBeSelected()
        {
            // One listed blessing is enough to mute the event here, while the next list mutes it
            // only when the player holds every blessing in it.
            if (blessingsThatMuteEventWhenPlayerHasAnyOfThem.Count > 0)
                if (assetsReference.PlayerCurrentOmens.PlayerHasAnyOfThisBlessings(blessingsThatMuteEventWhenPlayerHasAnyOfThem))
                    return false;

            if (blessingsThatMuteEventWhenPlayerHasAllOfThem.Count > 0)
                if (assetsReference.PlayerCurrentOmens.PlayerHasAllOfTheseBlessings(blessingsThatMuteEventWhenPlayerHasAllOfThem))
                    return false;

            if (anyDiceOnPool)
                if (assetsReference.DicePool.GetDicesAmount() == 0)
                    return false;

            if (anyStarterDieOnPool)
                if (assetsReference.DicePool.GetDiceAmountFromSpecificTier(assetsReference.StarterDieTier) == 0)
                    return false;

            if (atLeastOneDieThatIsNotAStarterOnPool)
                if (assetsReference.DicePool.GetDiceAmountExceptSpecificTier(assetsReference.StarterDieTier) == 0)
                    return false;

            // For example, with this set to 3 and two non-starter dice in the pool, 2 < 3, so the
            // event is muted; with three such dice it passes.
            if (atLeastXDieThatIsNotAStarterOnPool > 0)
                if (assetsReference.DicePool.GetDiceAmountExceptSpecificTier(assetsReference.StarterDieTier) < atLeastXDieThatIsNotAStarterOnPool)
                    return false;

            if (haveAtLeastOneSentinel)
                if (assetsReference.CurrentCompanions.RuntimeCompanions.Count == 0)
                    return false;

            return true;
        }
    }
}
