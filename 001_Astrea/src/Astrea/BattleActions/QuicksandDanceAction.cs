/*
 * Grants sands of time equal to one more than the player's active chanting amount, then casts the
 * chanting gain action with the incoming amount.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "QuicksandDanceAction", menuName = "Data/Battle/Battle Actions/Sothis/QuicksandDance Action")]
    public class QuicksandDanceAction : GainSandsOfTimeBasedAction
    {
        [Header("Chanting")]
        [SerializeField] private DefaultEffectAction gainChantingEffectAction;
        public DefaultEffectAction GainChantingEffectAction { get => gainChantingEffectAction; }
        [SerializeField] private ChantingEffect chantingEffect;

        public override int GetSandsOfTimeAmount(int amount = 0)
        {
            // With 3 chanting active the gain is 4, and with none it is 1.
            return ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsEffectActiveGetAmount(chantingEffect, false) + 1;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // The sands gain is computed before chanting is added, so the chanting from this cast
            // does not raise it.
            base.CastTarget(target, source);

            gainChantingEffectAction.CastTargetAmount(target, amount, source);
        }
    }
}
