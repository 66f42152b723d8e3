/*
 * Purifies a target and builds a sharpen fin stack on the player, turning the stacks into an
 * empower effect when the trigger count is reached.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(
        fileName = "SharpenFinAction",
        menuName = "Data/Battle/Battle Actions/Cellarius/SharpenFin Action")]
    public class SharpenFinAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private DefaultEffectAction empowerAction;
        [SerializeField] private DefaultEffectAction sharpenFinEffectAction;
        [SerializeField] private SharpenFinEffect sharpenFinEffect;
        [SerializeField] private int sharpenFinAmountToTrigger;
        [SerializeField] private int effectAmount;
        [SerializeField] private GalreNia.Variables.GameObjectReference playerGameObjectReference;
        public PurifyAction PurifyAction => purifyAction;
        public DefaultEffectAction EmpowerAction => empowerAction;
        public DefaultEffectAction SharpenFinEffectAction => sharpenFinEffectAction;
        public SharpenFinEffect SharpenFinEffect => sharpenFinEffect;
        public int SharpenFinAmountToTrigger => sharpenFinAmountToTrigger;
        public int EffectAmount => effectAmount;
        /// <summary>
        /// The stack check runs after the purify. With sharpenFinAmountToTrigger 3, casts that find
        /// 0 or 1 stacks add one, and the cast that finds 2 empowers the player by effectAmount and
        /// removes the effect, so every third cast empowers. The player comes from
        /// playerGameObjectReference, not from source.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            purifyAction.CastTargetAmount(target, purifyAmount, source);
            UnitEffects playerEffects = playerGameObjectReference.value.GetComponent<UnitEffects>();
            if (playerEffects.IsEffectActiveGetAmount(sharpenFinEffect) == sharpenFinAmountToTrigger - 1)
            {
                empowerAction.CastTargetAmount(playerGameObjectReference.value, effectAmount, source);
                playerEffects.IsEffectActiveRemoveEffect(sharpenFinEffect);
            }
            else
            {
                sharpenFinEffectAction.CastTargetAmount(playerGameObjectReference.value, 1, source);
            }
        }
    }
}
