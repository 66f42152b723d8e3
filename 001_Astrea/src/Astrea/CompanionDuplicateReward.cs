using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Copies a companion the player picks in the companion preview; the copy joins like a new
    /// companion reward, so with two companions one must be replaced.
    /// </summary>
    [CreateAssetMenu(fileName = "CompanionDuplicateReward", menuName = "Data/Rewards/CompanionDuplicateReward", order = 0)]
    public class CompanionDuplicateReward : Reward
    {
        [Header("Events")]
        [SerializeField] private VoidEvent OnChooseCompanionToDuplicate;
        [SerializeField] private RuntimeCompanionEvent OnRuntimeCompanionRewardChosen;

        public override void GetReward()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            OnChooseCompanionToDuplicate.Raise();
        }

        public void OnDuplicateCompanionChosen(GameObject companionChosen)
        {
            RuntimeCompanion runtimeCompanion = companionChosen.GetComponent<CompanionInitializer>().RuntimeCompanion;
            OnRuntimeCompanionRewardChosen.Raise(new RuntimeCompanion(runtimeCompanion));
        }
    }
}
