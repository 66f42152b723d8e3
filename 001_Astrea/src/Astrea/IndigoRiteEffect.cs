/*
 * Builds its description by filling the localized text with the draw amount of the linked
 * IndigoRiteAction. The effect amount and owner passed in are not used.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "Indigo Rite", menuName = "Data/Battle/Effects/Cellarius/Indigo Rite Effect")]
    public class IndigoRiteEffect : Effect
    {
        [SerializeField] IndigoRiteAction indigoRiteAction;
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), indigoRiteAction.DrawAmount);
        }
    }
}
