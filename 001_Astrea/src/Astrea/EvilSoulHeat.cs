/*
 * Tracks a soul-heat counter bounded by the SoulHeat asset's maximum and reacts when it fills.
 * ModifyEvilSoulHeat and ResetSoulHeat are the only writers, and each raises the HUD event only
 * when the value actually changes. Reaching the maximum marks the corrupted soul active and queues
 * a coroutine that ends the player turn through the game state manager. The counter is not
 * serialized, so it is not stored in the asset.
 */
using GalreNia.Events;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "Evil Soul Heat", menuName = "Data/Battle/Effects/Enemy/Evil Soul Heat")]
    public class EvilSoulHeat : ScriptableObject
    {
        [Header("Soul Heat")]
        [SerializeField] private SoulHeat soulHeat;

        [Header("Soul Heat Event")]
        [SerializeField] private VoidEvent OnUpdateEvilSoulHeatHUD;

        [System.NonSerialized, ShowNonSerializedField] private int evilSoulHeatCounter = 0;
        public int EvilSoulHeatCounter => evilSoulHeatCounter;
        public int EvilSoulHeatMaxCounter => soulHeat.MaxSoulHeat;

        /// <summary>
        /// Clamps to 0..max before comparing. With counter 8, max 10 and amount 5, it stores 10 and
        /// triggers the end-turn effect; a further +1 leaves 10 unchanged and fires nothing.
        /// </summary>
        public void ModifyEvilSoulHeat(int amount)
        {
            int newSoulHeat = evilSoulHeatCounter;
            newSoulHeat += amount;
            newSoulHeat = Mathf.Clamp(newSoulHeat, 0, EvilSoulHeatMaxCounter);

            if (evilSoulHeatCounter != newSoulHeat)
            {
                evilSoulHeatCounter = newSoulHeat;

                ActivateOnSoulHeatHitValueEffects();

                OnUpdateEvilSoulHeatHUD.Raise();
            }
        }

        private void ActivateOnSoulHeatHitValueEffects()
        {
            if (evilSoulHeatCounter == EvilSoulHeatMaxCounter)
            {
                ReferenceSingleton<BattleHandler>.Instance.CorruptedSoulActivated = true;
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.SetEvilSoulHeatAction(EndPlayerTurn());
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
        }

        private IEnumerator EndPlayerTurn()
        {
            // Waits one frame more than the corruption update delay before ending the turn.
            yield return InvokeAlternatives.WaitForFrames(ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1);
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState);
            ReferenceSingleton<BattleHandler>.Instance.CorruptedSoulActivated = false;
        }

        [Button]
        public void ResetSoulHeat()
        {
            if (evilSoulHeatCounter == 0)
            {
                return;
            }

            evilSoulHeatCounter = 0;
            ActivateOnSoulHeatHitValueEffects();
            OnUpdateEvilSoulHeatHUD.Raise();
        }
    }
}
