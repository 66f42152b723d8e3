/*
 * Combines a rune-triggered callback with an extra drawn die that comes from a
 * DrawAdditionalDieOmenData asset. Initialize hooks the rune action, registers the die delegate
 * through the helper's NoStartOfBattle path and adds the instance to the restart-start-turn list;
 * OmenRemoved undoes each of these.
 */
using GalreNia;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CodexOfBurdensOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/CodexOfBurdensOmenData")]
    public class CodexOfBurdensOmenData : OmenData
    {
        [Header("CodexOfBurdensOmenData Omen")]
        [SerializeField]private int additionalDieAmount = 1;

        [SerializeField] private DrawAdditionalDieOmenData drawAdditionalDieOmenData;
        [SerializeField] private Astrea.BattleActions.PlayerCurrentRunes playerCurrentRunes;
        [SerializeField] private OmenDescriptionIDReferences omenDescriptionIDReferences;

        /// <summary>
        /// Kept so OmenRemoved can take the same instance out of RestartStartTurnOmens.
        /// </summary>
        [System.NonSerialized] private OmenInstance omenInstance;
        /// <summary>
        /// Filled by reference in Initialize; OmenRemoved hands the same delegate back so the list
        /// removal finds it.
        /// </summary>
        [System.NonSerialized] private System.Func<int> drawAdditionalDieOmenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            playerCurrentRunes.SetCodexOfBurdenOmenAction(true, () =>
            {
                // Marks the omen used, plays its feedback, then disables every rune.
                ToggleAlreadyUsed(true);
                omenInstance.EnqueueOmenFeedbackAndPlay();
                playerCurrentRunes.DisableAllRunes();
            });


            drawAdditionalDieOmenData.InitializeNoStartOfBattle(omenInstance, additionalDieAmount, ref drawAdditionalDieOmenAction);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Add(omenInstance);
            this.omenInstance = omenInstance;
        }

        //Called when Omen is destroyed
        public override void OmenRemoved()
        {
            playerCurrentRunes.SetCodexOfBurdenOmenAction(false, null);
            drawAdditionalDieOmenData.OmenRemovedNoStartOfBattle(ref drawAdditionalDieOmenAction);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Remove(omenInstance);
            omenInstance = null;
        }

        //Called when the Omen needs to have the actions description converted
        public override string OmenConvertedDescription()
        {
            string restOfDescription = base.OmenConvertedDescription();
            // The die line goes first, then the base description.
            return drawAdditionalDieOmenData.GetDrawAdditionalDieDescription(additionalDieAmount) + "\n" + restOfDescription;
        }
    }
}
