/*
 * Adds a second effect on top of the inherited enemy purify bonus. While the omen is active,
 * corruption the player receives from a non-enemy source is raised by a fixed amount. The modifier
 * goes into a single handler slot on MiscOmensHandler before the base class registers its purify
 * delegate. Removal clears both, and the description joins the two localized lines.
 */
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiademOfMadnessOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DiademOfMadness Omen Data")]
    public class DiademOfMadnessOmenData : IncreasePurifyReceivedByEnemiesOmenData
    {
        private const string increaseCorruptionByPlayerFromNonEnemiesID = "IncreaseCorruptionByPlayerFromNonEnemies";

        [Header("Diadem of Madness")]
        [SerializeField] private int additionalCorruptionAmount;

        public override void Initialize(OmenInstance omenInstance)
        {
            System.Func<int, CorruptionPurifyModifierEnum, GameObject, int> modifyCorruption = (corruptAmount, corruptionPurifyModifierEnum, source) =>
            {
                // ANOMALY and CANTBEINCREASEDCORRUPTION pass the amount through unchanged. Any
                // other kind from a non-enemy source gets the bonus: 2 corruption with
                // additionalCorruptionAmount 1 returns 3 and plays feedback. Amounts from enemy
                // sources are never changed.
                switch (corruptionPurifyModifierEnum)
                {
                    case CorruptionPurifyModifierEnum.ANOMALY:
                    case CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION:
                        break;
                    default:
                        if (BattleHandler.Instance.IsSourceEnemy(source) == false)
                        {
                            corruptAmount += additionalCorruptionAmount;

                            omenInstance.EnqueueOmenFeedbackAndPlay();
                        }
                        break;
                }

                return corruptAmount;
            };

            // Assigning rather than adding means this slot holds one modifier at a time. The base
            // call that follows registers the inherited purify bonus.
            MiscOmensHandler.Instance.OnPlayerCorruptedDiademOfMadnessAction = modifyCorruption;

            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            MiscOmensHandler.Instance.OnPlayerCorruptedDiademOfMadnessAction = null;

            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
           => $"{GetIncreasePurifyReceivedByEnemiesLocalizedString()}" +
              $"\n" +
              $"{Smart.Format(LocalizationManager.Instance.GetLocalizedString(increaseCorruptionByPlayerFromNonEnemiesID), additionalCorruptionAmount)}";
    }
}
