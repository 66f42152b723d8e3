/*
 * Combines a dice draw with an effect. Each cast makes drawAction draw dice and effectAction apply
 * to a target, then spawns VFX and plays sound only when VFX are enabled. usedAmountForDraw
 * decides which number feeds which sub-action: it swaps the cast amount with the fixed
 * drawDiceAmount. The untargeted cast aims both the effect and the VFX at the battle's player
 * object.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ApplyEffectDrawDieAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/ApplyEffectDrawDie Action")]
    public class ApplyEffectDrawDieAction : BattleAction
    {
        [Header("Purify Gain Status Die Action")]
        [SerializeField] private BattleAction effectAction;
        [SerializeField] private DrawAction drawAction;
        [SerializeField] private int drawDiceAmount;
        [SerializeField] private bool usedAmountForDraw = false;
        [SerializeField] private bool invertDescriptions = false;

        public BattleAction EffectAction
        {
            get
            {
                return effectAction;
            }
        }
        
        public DrawAction DrawAction
        {
            get
            {
                return drawAction;
            }
        }
        
        public int DrawDiceAmount
        {
            get
            {
                return drawDiceAmount;
            }
        }

        public bool UsedAmountForDraw
        {
            get
            {
                return usedAmountForDraw;
            }
        }

        public bool InvertDescriptions
        {
            get
            {
                return invertDescriptions;
            }
        }
        
        #region BattleActionMethods
        
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // With usedAmountForDraw false, amount 3 and drawDiceAmount 1, one die is drawn and
            // the effect receives 3. With it true, three dice are drawn and the effect receives 1.
            // The draw always runs before the effect.
            drawAction.CastAmount(usedAmountForDraw ? amount : drawDiceAmount, source);
            effectAction.CastTargetAmount(target, usedAmountForDraw ? drawDiceAmount : amount, source);
            
            SpawnVFX(GetVFXOwnerPosition(target), 3f);
            if (IsVFXEnabled() == true)
            {
                PlaySFX();
            }
        }
        
        public override void CastAmount(int amount, GameObject source)
        {
            drawAction.CastAmount(usedAmountForDraw ? amount : drawDiceAmount, source);
            // Uses the same swap as the targeted cast, but the target is fetched from
            // BattleHandler's player object.
            effectAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, usedAmountForDraw ? drawDiceAmount : amount, source);
            
            SpawnVFX(GetVFXOwnerPosition(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject), 3f);
            if (IsVFXEnabled() == true)
            {
                PlaySFX();
            }
        }
        #endregion
    }
}
