/*
 * Picks between two effects based on the player's brilliance. Below 50, the configured effect is
 * applied with the cast amount. Otherwise the critical confuse multiplier effect is applied with a
 * fixed amount of 1. Only the targeted cast is overridden.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CheckBrillianceAction", menuName = "Data/Battle/Battle Actions/Austra/CheckBrillianceAction Action")]
    public class CheckBrillianceAction : BattleAction
    {
        #region Variables
        
        [Header("Effect")]
        [SerializeField] protected DefaultEffectAction applyEffectAction;
        [SerializeField] protected DefaultEffectAction criticalConfuseMultiplierEffectAction;

        public DefaultEffectAction ApplyEffectAction
        {
            get
            {
                return applyEffectAction;
            }
        }

        public DefaultEffectAction CriticalConfuseMultiplierEffectAction
        {
            get
            {
                return criticalConfuseMultiplierEffectAction;
            }
        }
        #endregion
        
        #region BattleActionMethods
              
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // Brilliance is read from the battle's player object whatever the source. A value of
            // 49 takes the first branch and 50 the second, where the cast amount is ignored.
            if(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerBrillianceGetAmount(false) < 50)
            {
                applyEffectAction.CastTargetAmount(target, amount, source);
            }
            else
            {
                criticalConfuseMultiplierEffectAction.CastTargetAmount(target, 1, source);
            }
        }

        #endregion
    }
}
