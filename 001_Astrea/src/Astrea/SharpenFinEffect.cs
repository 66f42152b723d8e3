/*
 * Builds its description only from the linked SharpenFinAction: the trigger count, the empower
 * action described at 1, and the lose-all phrase for the sharpen-fin effect.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "SharpenFinEffect", menuName = "Data/Battle/Effects/Cellarius/SharpenFin Effect")]
    public class SharpenFinEffect : Effect
    {
        [Header("Sharpen Fin Action")]
        [SerializeField] private SharpenFinAction sharpenFinAction;
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // The empower text gets a lowercase first letter and loses its last character so it
            // reads correctly mid-sentence.
            string empowerAmount = sharpenFinAction.EmpowerAction.GetActionDescription(1).LowercaseFirst().RemoveLast();
            return Smart.Format(GetLocalizedDescription(), sharpenFinAction.SharpenFinAmountToTrigger, empowerAmount, localizationManager.GetLocalizedLoseAllEffect(sharpenFinAction.SharpenFinEffect).LowercaseFirst());
        }
    }
}
