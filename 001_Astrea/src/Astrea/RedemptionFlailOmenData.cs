/*
 * Keeps the inherited overcorrupt trigger and only changes the text. The raw description is
 * formatted with a localized phrase for decreasing that enemy's relief effect by 1.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RedemptionFlailOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/RedemptionFlail Omen Data")]
    public class RedemptionFlailOmenData : OnEnemyOverCorruptedOmenData
    {
        [SerializeField] private AfflictionReliefEffect reliefEffect;

        public override string OmenConvertedDescription()
           => $"{GetOverCorruptChantDescription()}{(Smart.Format(GetOmenRawLocalizedDescription(), LocalizationManager.Instance.GetLocalizedThenDecreaseThatEnemyEffect(reliefEffect, 1)))}";
    }
}
