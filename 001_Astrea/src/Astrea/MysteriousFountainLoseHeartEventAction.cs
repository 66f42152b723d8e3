/*
 * Fountain option that trades a heart for a chance at star blessing. It supplies only button state
 * and text. The button is enabled only while the player has more than one heart, and the result
 * text fills in the chance and the blessing amount. LoseHeartFadeEventsPanelEventAction also reads
 * the chance for its roll.
 */
using UnityEngine;

using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MysteriousFountainLoseHeartEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/MysteriousFountainLoseHeartEventAction")]
    public class MysteriousFountainLoseHeartEventAction : EventAction
    {
        [Header("Mysterious Well Lose Heart")]
        [SerializeField]
        int gainStarBlessingChance;
        [SerializeField]
        int starBlessingAmount;

        public int GainStarBlessingChance => gainStarBlessingChance;

        public override bool IsEventButtonEnabled()
        {
            return AssetsReference.Instance.PlayerRunData.CurrentPlayerHearts > 1;
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            return Smart.Format(GetLocalizedString(resultTextID), gainStarBlessingChance, starBlessingAmount);
        }
    }
}
