/*
 * Three-tier action selected by effective soul heat: 10 or more runs the first tier, at least
 * secondActionSoulHeatAmountToUse runs the second, anything lower runs the third. Cast, CastTarget
 * and AreaCastTarget wrap the matching BattleAction call for each tier into delegates and pass
 * them to CastMultipleSoulHeatTierAction, which reads soul heat (consuming distortion if needed),
 * runs one tier and then decides through several flags whether CheckDecreaseSoulHeat runs.
 * GetDiceActionLogic mirrors the same tier choice without consuming distortion. A second entry
 * point uses a caller-supplied first-tier threshold and a simpler decrease rule.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using Astrea.GameElements;
using Steamworks;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MultipleSoulHeatTierAction", menuName = "Data/Battle/Battle Actions/Sothis/MultipleSoulHeatTierAction")]
    public class MultipleSoulHeatTierAction : MinimumSoulHeatBasedAction
    {
        [Header("First Action")]
        [SerializeField] bool disableBattleActionVariable;
        [SerializeField, HideIf("disableBattleActionVariable")] protected BattleAction battleAction;
        /// <summary>
        /// This flag and enableVariableActionSoulHeatAmountToUse hide each other in the inspector,
        /// and either one hides actionValue.
        /// </summary>
        [SerializeField, HideIf("enableVariableActionSoulHeatAmountToUse")] protected bool variableActionValue;
        [SerializeField, HideIf("variableActionValue")] bool enableVariableActionSoulHeatAmountToUse;
        [SerializeField, HideIf("hideActionValue")] protected int actionValue;
        [SerializeField] bool checkDecreaseSoulHeatOnFirstAction;

        [Header("Second Action")]
        [SerializeField] bool increaseSoulHeatOnSecondAction;
        [SerializeField] bool disableSecondBattleActionVariable;
        [SerializeField, HideIf("disableSecondBattleActionVariable")] protected BattleAction secondBattleAction;
        [SerializeField] protected int secondActionValue;
        /// <summary>
        /// Lower bound for the second tier; a value above 10 makes the second tier unreachable in
        /// CastMultipleSoulHeatTierAction, since 10 or more always takes the first tier.
        /// </summary>
        [SerializeField] protected int secondActionSoulHeatAmountToUse;

        [Header("Third Action")]
        [SerializeField] bool disableThirdAction;
        [SerializeField, HideIf("disableThirdAction")] protected BattleAction thirdBattleAction;
        [SerializeField, HideIf("disableThirdAction")] protected int thirdActionValue;
        /// <summary>
        /// The two third-tier increase flags hide each other in the inspector; if both are set, the
        /// second-action amount increase wins in code.
        /// </summary>
        [SerializeField, HideIf("increaseSoulHeatByFixedAmountOnThirdAction")] bool increaseSoulHeatBySecondActionSoulHeatAmountOnThirdAction;
        [SerializeField, HideIf("increaseSoulHeatBySecondActionSoulHeatAmountOnThirdAction")] bool increaseSoulHeatByFixedAmountOnThirdAction;
        [SerializeField, ShowIf("increaseSoulHeatByFixedAmountOnThirdAction")] int soulHeatIncreaseFixedAmountOnThirdAction;

        [Header("Decrease Soul Heat Second and Third Action")]
        [SerializeField] bool checkDecreaseSoulHeatOnFirstAndSecondAction;
        [Header("Ignore Check Decrease Soul Heat")]
        [SerializeField] bool ignoreCheckDecreaseSoulHeatOnAnyAction;


        public bool DisableBattleActionVariable => disableBattleActionVariable;
        public BattleAction BattleAction => battleAction;
        bool hideActionValue => variableActionValue || enableVariableActionSoulHeatAmountToUse;
        public bool VariableActionValue => variableActionValue;
        public bool EnableVariableActionSoulHeatAmountToUse => enableVariableActionSoulHeatAmountToUse;
        public int ActionValue => actionValue;
        public bool CheckDecreaseSoulHeatOnFirstAction => checkDecreaseSoulHeatOnFirstAction;

        public bool IncreaseSoulHeatOnSecondAction => increaseSoulHeatOnSecondAction;
        public bool DisableSecondBattleActionVariable => disableSecondBattleActionVariable;
        public BattleAction SecondBattleAction => secondBattleAction;
        public int SecondActionValue => secondActionValue;
        public int SecondActionSoulHeatAmountToUse => secondActionSoulHeatAmountToUse;

        public bool DisableThirdAction => disableThirdAction;
        public BattleAction ThirdBattleAction => thirdBattleAction;
        public int ThirdActionValue => thirdActionValue;
        public bool IncreaseSoulHeatBySecondActionSoulHeatAmountOnThirdAction => increaseSoulHeatBySecondActionSoulHeatAmountOnThirdAction;
        public bool IncreaseSoulHeatByFixedAmountOnThirdAction => increaseSoulHeatByFixedAmountOnThirdAction;
        public int SoulHeatIncreaseFixedAmountOnThirdAction => soulHeatIncreaseFixedAmountOnThirdAction;

        public bool CheckDecreaseSoulHeatOnFirstAndSecondAction => checkDecreaseSoulHeatOnFirstAndSecondAction;


        /// <summary>
        /// Uses the non-consuming read without feedback. The first tier returns this action's own
        /// logic, as does the second tier when no second action is set; the other tiers delegate
        /// with actionValue.
        /// </summary>
        public override DiceActionLogic GetDiceActionLogic(int actionValue = -1)
        {
            int soulHeat = GetSoulHeatAmountToUse(false);

            if (soulHeat >= 10)
            {
                return diceActionLogic;
            }
            else if (soulHeat >= secondActionSoulHeatAmountToUse)
            {
                if (secondBattleAction == null)
                {
                    return diceActionLogic;
                }

                return secondBattleAction.GetDiceActionLogic(actionValue);
            }
            else
            {
                return thirdBattleAction.GetDiceActionLogic(actionValue);
            }
        }

        protected void CastMultipleSoulHeatTierAction (Action firstTierAction, Action secondTierAction, Action thirdTierAction,
            GameObject source)
        {
            // Example: counter 4 with distortion active reads as 10 and consumes the distortion,
            // so the first tier runs.
            int soulHeatAmount = GetSoulHeatAmountToUseAndDecreaseEffect();

            if (soulHeatAmount >= 10)
            {
                firstTierAction();

                // && binds tighter than ||, so checkDecreaseSoulHeatOnFirstAndSecondAction
                // decreases soul heat here even when ignoreCheckDecreaseSoulHeatOnAnyAction is
                // set.
                if (checkDecreaseSoulHeatOnFirstAction && !ignoreCheckDecreaseSoulHeatOnAnyAction || checkDecreaseSoulHeatOnFirstAndSecondAction)
                {
                    CheckDecreaseSoulHeat();
                }
            }
            else if (soulHeatAmount >= secondActionSoulHeatAmountToUse)
            {
                // This replaces the second tier's action entirely: soul heat rises by
                // secondActionValue while interaction is blocked, then the choose-action state is
                // entered after three frames.
                if (increaseSoulHeatOnSecondAction)
                {
                    ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
                    soulHeat.ModifySoulHeat(secondActionValue);
                    CheckCancelAutoOnDiceCastedOnRuneCasted(source);
                    ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
                }
                else
                {
                    secondTierAction();

                    if (checkDecreaseSoulHeatOnFirstAndSecondAction)
                    {
                        CheckDecreaseSoulHeat();
                    }
                }
            }
            else
            {
                thirdTierAction();

                // Example: a second-tier threshold of 5 adds 5 soul heat after the third tier;
                // this takes precedence over the fixed increase.
                if (increaseSoulHeatBySecondActionSoulHeatAmountOnThirdAction)
                {
                    soulHeat.ModifySoulHeat(secondActionSoulHeatAmountToUse);
                }
                else if (increaseSoulHeatByFixedAmountOnThirdAction)
                {
                    soulHeat.ModifySoulHeat(soulHeatIncreaseFixedAmountOnThirdAction);
                }
            }

            // Runs for whichever tier ran, including the third, only when none of the three
            // decrease flags is set. With one of them set, the third tier never decreases soul
            // heat, and the first tier decreases it only through the check above.
            if (!checkDecreaseSoulHeatOnFirstAction && !ignoreCheckDecreaseSoulHeatOnAnyAction
                && !checkDecreaseSoulHeatOnFirstAndSecondAction)
            {
                CheckDecreaseSoulHeat();
            }
        }

        /// <summary>
        /// Each tier casts over all targets with its own value: actionValue, secondActionValue or
        /// thirdActionValue.
        /// </summary>
        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            CastMultipleSoulHeatTierAction(() =>
            {
                battleAction.AreaCastTargetAmount(targets, actionValue, source);
            }, () =>
            {
                secondBattleAction.AreaCastTargetAmount(targets, secondActionValue, source);
            }, () =>
            {
                thirdBattleAction.AreaCastTargetAmount(targets, thirdActionValue, source);
            }, source);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            CastMultipleSoulHeatTierAction(() => { battleAction.CastTargetAmount(target, actionValue, source); },
                () => { secondBattleAction.CastTargetAmount(target, secondActionValue, source); },
                () => { thirdBattleAction.CastTargetAmount(target, thirdActionValue, source); }, source);
        }

        public override void Cast(GameObject source)
        {
            CastMultipleSoulHeatTierAction(() => { battleAction.CastAmount(actionValue, source); },
                () => { secondBattleAction.CastAmount(secondActionValue, source); },
                () => { thirdBattleAction.CastAmount(thirdActionValue, source); }, source);
        }

        /// <summary>
        /// Like CastMultipleSoulHeatTierAction, but the first tier needs variableSoulHeat instead
        /// of 10, and only checkDecreaseSoulHeatOnFirstAction decides where the decrease happens;
        /// the ignore flag, the first-and-second flag and the third-tier increases are not
        /// consulted. With variableSoulHeat 6 and a second threshold of 3, 7 takes the first tier,
        /// 4 the second, 2 the third.
        /// </summary>
        public void CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(Action firstTierAction, Action secondTierAction, Action thirdTierAction,
            int variableSoulHeat, GameObject source)
        {
            int soulHeatAmount = GetSoulHeatAmountToUseAndDecreaseEffect();

            if (soulHeatAmount >= variableSoulHeat)
            {
                firstTierAction();

                if (checkDecreaseSoulHeatOnFirstAction)
                {
                    CheckDecreaseSoulHeat();
                }
            }
            else if (soulHeatAmount >= secondActionSoulHeatAmountToUse)
            {
                if (increaseSoulHeatOnSecondAction)
                {
                    ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
                    soulHeat.ModifySoulHeat(secondActionValue);
                    CheckCancelAutoOnDiceCastedOnRuneCasted(source);
                    ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
                }
                else
                {
                    secondTierAction();
                }
            }
            else
            {
                thirdTierAction();
            }

            if (!checkDecreaseSoulHeatOnFirstAction)
            {
                CheckDecreaseSoulHeat();
            }
        }
    }
}
