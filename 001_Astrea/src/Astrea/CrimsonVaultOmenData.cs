/*
 * Vault omen that registers a callback and its instance with the misc omen handler. When
 * GroundZeroReached runs, the vault replaces itself with the destroyed-vault omen, both in the
 * player's list and on the same instance. It then plays feedback, marks the new omen discovered,
 * grants gold equal to ActionValue, and saves omens and gold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CrimsonVaultOmenData", menuName = "Data/Battle/Omens System/Omen Data/Event/CrimsonVaultOmenData")]
    public class CrimsonVaultOmenData : OmenData
    {
        [Header("CodexOfBurdensOmenData Omen")]
        [SerializeField] private OmenData destroyedVaultOmenData = default;
        [SerializeField] private SaveSystem saveSystem = default;
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens = default;
        [SerializeField] private OmensListsList omensListsList = default;

        public override void Initialize(OmenInstance omenInstance)
        {
            // This adds a method-group delegate; the Remove in OmenRemoved matches it by target
            // and method.
            ReferenceSingleton<MiscOmensHandler>.Instance.CrimsonVaultsReachedGroundZeroActions.Add(this.GroundZeroReached);
            ReferenceSingleton<MiscOmensHandler>.Instance.CrimsonVaultsReachedGroundZeroInstances.Add(omenInstance);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.CrimsonVaultsReachedGroundZeroActions.Remove(this.GroundZeroReached);
        }

        public void GroundZeroReached(OmenInstance omenInstance)
        {
            // Unregisters first so this vault does not react again after being swapped out.
            this.OmenRemoved();

            RuntimeOmenData runtimeOmenData = new RuntimeOmenData(destroyedVaultOmenData, 0);
            int runtimeOmenIndex = playerCurrentOmens.GetRuntimeOmenIndex(this);
            // RemoveAt followed by Insert at the same index keeps the replacement in the old slot;
            // an omen at index 2 is replaced at index 2.
            playerCurrentOmens.RuntimeOmens.RemoveAt(runtimeOmenIndex);
            playerCurrentOmens.RuntimeOmens.Insert(runtimeOmenIndex, runtimeOmenData);

            // The instance is reinitialized with the new data before that data's Initialize, so
            // the new omen hooks itself onto the updated instance.
            omenInstance.Initialize(destroyedVaultOmenData, 0);
            destroyedVaultOmenData.Initialize(omenInstance);

            omenInstance.EnqueueOmenFeedbackAndPlay();
            omensListsList.BlessingDiscovered(destroyedVaultOmenData);
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.ModifyGold(ActionValue);
            // Saved after the gold change so both the swap and the gold persist.
            saveSystem.SaveOmenAndGold();
        }
    }
}
