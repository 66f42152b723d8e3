/*
 * Tops the player's Astrium up to 9 by casting gainTickAction with the missing amount, and is
 * castable only while Astrium is below 9 and the star requirement holds. With VFX on, the cast is
 * queued as a coroutine that plays SFX and VFX at the player, waits vfxDelay, then casts;
 * otherwise it casts at once.
 */
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EtherealConvergenceAction", menuName = "Data/Battle/Battle Actions/Orion/EtherealConvergence Action")]
    public class EtherealConvergenceAction : BattleAction
    {
        [Header("Sunken Curse")]
        [SerializeField] private DefaultEffectAction gainTickAction;
        [SerializeField] private StarRequirementAction starRequirementAction;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            return GetAstriumToAdd() > 0 && starRequirementAction.CheckConditionToBeCasted(actionValue);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            if (IsVFXEnabled())
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXDelay(target, source));

                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                CheckCancelAutoOnDiceCastedOnRuneCasted(source);

                // The amount is computed at cast time; on the delayed path it is read after the
                // wait.
                gainTickAction.CastTargetAmount(target, GetAstriumToAdd(), source);
            }
        }

        private IEnumerator VFXDelay(GameObject target, GameObject source)
        {
            PlaySFX();
            SpawnVFXOnPlayerPosition(3f);

            yield return new WaitForSeconds(vfxDelay);

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            gainTickAction.CastTargetAmount(target, GetAstriumToAdd(), source);
        }

        private int GetAstriumToAdd()
        {
            int tickAmount = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerAstriumGetAmount();
            // Example: 6 Astrium gives 3; at 9 it gives 0, which makes CheckConditionToBeCasted
            // false.
            return 9 - tickAmount;
        }
    }
}
