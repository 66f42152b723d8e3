/*
 * Omen event action that first removes one copy of each die the shared pool returns for every tier
 * except the starter tier, then runs the base omen action. Its result text puts the localized
 * result text, a space, and the base omen text together.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EridanianGauntletOmenDataEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/EridanianGauntletOmenDataEventAction", order = 0)]
    public class EridanianGauntletOmenDataEventAction : OmenDataEventAction
    {
        public override void ExecuteAction(EventButton eventButton)
        {
            var dicesToDestroy = AssetsReference.Instance.DicePool.GetAllDiceExceptSpecificTier(AssetsReference.Instance.StarterDieTier);

            for (int i = 0; i < dicesToDestroy.Count; i++)
            {
                AssetsReference.Instance.DicePool.DecreaseDiceAmount(dicesToDestroy[i], 1, true);
            }
            base.ExecuteAction(eventButton);
        }
        public override string GetEventButtonResultText(string resultTextID)
        {
            return LocalizationManager.Instance.GetLocalizedString(resultTextID) + LocalizationManager.Instance.GetLocalizedSpace() + base.GetEventButtonResultText(resultTextID);
        }
    }
}
