/*
 * Silence is resolved through the actions queue. Activation enqueues a start-of-turn coroutine,
 * switches to the queue state and returns the amount unchanged. The coroutine shows the effect as
 * active after 0.3 s, disables all player runes, then holds 0.6 s.
 */
using System.Collections;
using UnityEngine;
using Astrea;

[CreateAssetMenu(
    fileName = "SilencedEffect",
    menuName = "Data/Battle/Effects/Enemy/Silenced Effect")]
public class SilencedEffect : Effect
{
    [SerializeField] Astrea.BattleActions.PlayerCurrentRunes playerCurrentRunes;

    public override int ActivateEffect(int effectAmount, GameObject effectOwner)
    {
        ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState
            .EnqueueStartOfTurnAction(SilenceCoroutine(effectAmount, effectOwner));
        ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState, false, false);

        return effectAmount;
    }

    public IEnumerator SilenceCoroutine(int effectAmount, GameObject effectOwner)
    {
        yield return new WaitForSeconds(0.3f);
        effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true);
        playerCurrentRunes.DisableAllRunes();
        yield return new WaitForSeconds(0.6f);
    }
}
