/*
 * A soul-heat-tiered action. The area cast gives the inherited tier helper a first-tier callback.
 * That callback either queues a coroutine that plays sound and visuals, waits, then casts the area
 * action, or casts at once when visuals are off. The single-target cast supplies only the
 * second-tier callback, which casts the second action with its configured value.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea.GameElements;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SolarLullabyAction", menuName = "Data/Battle/Battle Actions/Sothis/SolarLullaby Action")]
    public class SolarLullabyAction : MultipleSoulHeatTierAction
    {
        [Header("Solar Lullaby")]
        [SerializeField] private float vfxDelay;

        public override DiceActionLogic GetDiceActionLogic(int actionValue = -1)
        {
            // With 4 soul heat to use and an action value of 3, this action's own logic is
            // returned. With 2, the second action's logic is returned instead.
            if (GetSoulHeatAmountToUse(false) >= actionValue)
            {
                return diceActionLogic;
            }
            else
            {
                return secondBattleAction.GetDiceActionLogic(actionValue);
            }
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(() =>
            {
                if (IsVFXEnabled())
                {
                    // The cast is queued so that it waits vfxDelay inside the coroutine, which
                    // lets the visuals start before the effect lands.
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(SolarLullabyVFXCoroutine(targets, amount, source), false);
                    ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                }
                else
                {
                    CastSolarLullaby(targets, amount, source);
                }
            }, null, null, amount, source);
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(null, () =>
            {
                secondBattleAction.CastTargetAmount(target, secondActionValue, source);
            }, null, amount, source);
        }

        private void CastSolarLullaby(List<GameObject> targets, int amount, GameObject source)
        {
            // Both the queued path and the direct path end here, so the inherited cancel check
            // runs after the area cast either way.
            battleAction.AreaCastTargetAmount(targets, amount, source);

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        private IEnumerator SolarLullabyVFXCoroutine(List<GameObject> targets, int amount, GameObject source)
        {
            PlaySFX();
            SpawnVFX(5f);
            yield return new WaitForSeconds(vfxDelay);
            CastSolarLullaby(targets, amount, source);
        }
    }
}
