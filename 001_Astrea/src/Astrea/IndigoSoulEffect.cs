/*
 * Builds its description from the refresh action's description, without its last character, plus
 * the effect amount. When no amount is known it uses an X placeholder instead.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "IndigoSoulEffect", menuName = "Data/Battle/Effects/Cellarius/IndigoSoulEffect")]
    public class IndigoSoulEffect : Effect
    {
        [SerializeField] RefreshAction refreshAction;
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string localizedDescription = GetLocalizedDescription();
            // Both NO_VALUE and -1 count as unknown and give the X form; any other amount, such as
            // 3, is inserted as is.
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, refreshAction.GetActionDescription(EffectsValues.NO_VALUE).RemoveLast(), GetNumberToReplaceWithX());
            }
            return Smart.Format(localizedDescription, refreshAction.GetActionDescription(EffectsValues.NO_VALUE).RemoveLast(), amount);
        }
    }
}
