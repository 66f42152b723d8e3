/*
 * Converts the dice of an enemy the player has just corrupted, then fires one conversion effect if
 * any die qualified. The basic die is checked against the ConvertAction condition, and so is the
 * boost die when the enemy is boosted, and each passing die is selected on its own.
 * ConvertKickOmen then runs at most once per activation.
 */
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "Forgotten Letter OmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/ForgottenLetterOmenData")]
    public class ForgottenLetterOmenData : OnPlayerCorruptEnemyOmenData
    {
        [Header("Forgotten Letter")]
        [SerializeField]
        ConvertAction convertAction;

        public override void ActivateOmen(GameObject target = null)
        {
            bool checkCondition = false;

            // The target is the corrupted enemy handed over by the base class, and it must carry a
            // UnitsDiceActivation.
            UnitsDiceActivation unitsDiceActivation = target.GetComponent<UnitsDiceActivation>();

            if (unitsDiceActivation.BasicDiceSpawned)
            {
                DiceInstance basicDiceInstance = unitsDiceActivation.BasicDiceInstance;

                if (convertAction.CheckCondition(basicDiceInstance))
                {
                    convertAction.DiceSelected(basicDiceInstance);
                    checkCondition = true;
                }
            }

            // A spawned boost die is skipped unless the enemy is boosted.
            if (unitsDiceActivation.BoostDiceSpawned && unitsDiceActivation.IsBoosted)
            {
                DiceInstance boostDiceInstance = unitsDiceActivation.BoostDiceInstance;

                if (convertAction.CheckCondition(boostDiceInstance))
                {
                    convertAction.DiceSelected(boostDiceInstance);
                    checkCondition = true;
                }
            }

            // Runs once whether one or both dice were selected, and not at all when neither
            // passed.
            if(checkCondition)
            {
                convertAction.ConvertKickOmen();
            }
        }
    }
}
