/*
 * A start-of-battle omen whose description states a gain at battle start and a matching loss at
 * the end of the first turn. Both parts use ActionValue and the effect of the serialized
 * defaultEffectAction. Only the description is overridden; registration and activation come from
 * the start-of-battle base.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using GalreNia.Utils;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnStartOfBattleLoseAtFirstTurnOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnStartOfBattleLoseAtFirstTurn Omen Data")]
    public class OnStartOfBattleLoseAtFirstTurnOmenData : OnStartOfBattleOmenData
    {
        const string startFirstTurnChantID = "EndOfPlayerFirstTurnChant";

        [SerializeField] DefaultEffectAction defaultEffectAction;

        public override string OmenConvertedDescription()
        {
            var omenStartOfBattleString = GetStartOfBattleLocalizedDescription();
            // The text comes from defaultEffectAction, not BattleAction, and its first letter is
            // lowercased so it follows the prefix.
            var startOfBattleConvertedDescriptionDescription = defaultEffectAction.GetActionDescription(ActionValue);
            startOfBattleConvertedDescriptionDescription = startOfBattleConvertedDescriptionDescription.LowercaseFirst();

            var localizationManagerInstance = ReferenceSingleton<LocalizationManager>.Instance;
            // The second line is the localized chant phrase, a space, and then the localized
            // decrease of the same effect by ActionValue, with its first letter lowercased.
            string endOfBattleConvertedDescription = localizationManagerInstance.GetLocalizedString(startFirstTurnChantID) +
                    localizationManagerInstance.GetLocalizedSpace() +
                    localizationManagerInstance.GetLocalizedDecreaseEffect(defaultEffectAction.Effect, ActionValue, false).LowercaseFirst();

            return omenStartOfBattleString + localizationManagerInstance.GetLocalizedSpace() + 
                   startOfBattleConvertedDescriptionDescription + "\n" + endOfBattleConvertedDescription;
        }
    }
}
