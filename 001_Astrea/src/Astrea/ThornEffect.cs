/*
 * Retaliates against whatever triggered it. When the source differs from the owner, the source is
 * corrupted or purified by the full effect amount according to corruptedThorn. The amount is
 * returned unchanged, so the thorns are not consumed. A self-source is a no-op.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ThornEffect", menuName = "Data/Battle/Effects/Thorn Effect")]
    public class ThornEffect : Effect
    {
        [Header("Battle Action")] 
        [SerializeField]
        protected Astrea.BattleActions.BattleAction battleAction; 

        [SerializeField]
        private bool corruptedThorn;

        public Astrea.BattleActions.BattleAction BattleAction => battleAction;

        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (effectOwner != source)
            {
                CorruptionStats corruptionStats = source.GetComponent<CorruptionStats>();
                if (corruptedThorn)
                {
                    corruptionStats.Corrupt(effectAmount);
                }
                else
                {
                    corruptionStats.Purify(effectAmount);
                }
            }
            return effectAmount;
        }
    }
}
