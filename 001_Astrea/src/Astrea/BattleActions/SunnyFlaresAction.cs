/*
 * Casts fixed relief on randomly chosen active units a given number of times, run as a coroutine
 * on the actions queue state. All targets are picked up front. After one frame, an optional visual
 * coroutine is started on the coroutine handler and the cast waits vfxDelay. Relief is then
 * applied to each pick, with a pause of delayBetweenRelief between them. The visual coroutine
 * spawns one visual per pick at the same spacing and in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SunnyFlaresAction", menuName = "Data/Battle/Battle Actions/Sothis/SunnyFlares Action")]
    public class SunnyFlaresAction : BattleAction
    {
        [Header("Effects")]
        [SerializeField] private ReliefDefaultEffectAction reliefDefaultEffectAction;
        public ReliefDefaultEffectAction ReliefDefaultEffectAction { get => reliefDefaultEffectAction; }
        [SerializeField] private int fixedRelief;
        public int FixedRelief { get => fixedRelief; }
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        [SerializeField] private float delayBetweenRelief;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        public override void CastAmount(int timesAmount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DefaultCast(timesAmount, source), false);
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState, false, false);
        }

        private IEnumerator DefaultCast(int timesAmount, GameObject source)
        {
            List<GameObject> currentActiveUnitsList = currentActiveUnits.GetCurrentActiveUnits();
            List<GameObject> targetsPickedList = new List<GameObject>();

            // Targets are fixed before any relief lands, so the list always holds timesAmount
            // picks and relief effects cannot change who is chosen.
            for (int i = 0; i < timesAmount; i++)
            {
                targetsPickedList.Add(currentActiveUnitsList.PickRandom(true));
            }

            yield return InvokeAlternatives.WaitOneFrame(false);

            if (IsVFXEnabled())
            {
                ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(VFXCoroutine(targetsPickedList));
                yield return new WaitForSeconds(vfxDelay);
            }

            for (int i = 0; i < targetsPickedList.Count; i++)
            {
                GameObject target = targetsPickedList[i];

                // Each relief cast from the player raises soul heat by one through the relief
                // action, so timesAmount 3 from the player adds 3 soul heat.
                reliefDefaultEffectAction.CastTargetAmount(target, fixedRelief, source);
                yield return new WaitForSeconds(delayBetweenRelief);
            }
        }

        private IEnumerator VFXCoroutine(List<GameObject> targetsPickedList)
        {
            PlaySFX();

            for (int i = 0; i < targetsPickedList.Count; i++)
            {
                GameObject target = targetsPickedList[i];

                SpawnVFX(GetVFXOwnerPosition(target), 4f);
                yield return new WaitForSeconds(delayBetweenRelief);
            }
        }
    }
}
