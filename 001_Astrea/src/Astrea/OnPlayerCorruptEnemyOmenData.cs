/*
 * Base for omens that react when the player corrupts an enemy by at least minimumCorruptAmount.
 * Initialize wraps the omen instance in a delegate and adds it to the misc handler's corrupt-enemy
 * list. When called with the enemy and the amount, the delegate plays omen feedback and goes
 * through ActivateOnCorruptEnemyOmen to ActivateOmen with that enemy, which subclasses override.
 * OmenRemoved removes the same delegate. The description puts a corrupt-enemy chant before the
 * base text, and the chant mentions the minimum only when it is above 1.
 */
using UnityEngine;
using Astrea.BattleActions;
using System;
using static UnityEngine.Localization.SmartFormat.Smart;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPlayerCorruptEnemyOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnPlayerCorruptEnemy Omen Data")]
    public class OnPlayerCorruptEnemyOmenData : OmenData
    {
        protected const string wheneverCorruptEnemyChantID = "CorruptEnemyChant";
        protected const string corruptEnemyMinimumChantID = "CorruptEnemyMinimumChant";

        [Header("On Player Corrupt Enemy Omen")]
        [SerializeField]
        int minimumCorruptAmount;

        /// <summary>
        /// Kept so that OmenRemoved removes the exact delegate instance Initialize added.
        /// </summary>
        Action<GameObject, int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = delegate (GameObject enemyTarget, int corruptAmount)
            {
                // With minimumCorruptAmount 3, a corruption of 2 is ignored and 3 or more fires.
                if (IsMinimunCorruptAmount(corruptAmount))
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    ActivateOnCorruptEnemyOmen(enemyTarget);
                }
            };

            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerCorruptEnemyOmenActions.Add(omenAction);
        }

        /// <summary>
        /// Override point for subclasses that need to do more than activate on the target.
        /// </summary>
        protected virtual void ActivateOnCorruptEnemyOmen(GameObject enemyTarget)
        {
            ActivateOmen(enemyTarget);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerCorruptEnemyOmenActions.Remove(omenAction);
        }

        bool IsMinimunCorruptAmount(int corruptAmount)
        {
            return corruptAmount >= minimumCorruptAmount;
        }

        public override string OmenConvertedDescription()
        {
            return GetOnCorruptEnemyDescription() + localizationManager.GetLocalizedSpace() + base.OmenConvertedDescription();
        }

        protected string GetOnCorruptEnemyDescription()
        {
            string corruptEnemyDescriptionText = "";
            // A minimum of 0 or 1 is met by any positive corruption, so the plain chant is used; a
            // minimum of 3 is formatted into the minimum chant.
            if (minimumCorruptAmount <= 1)
            {
                corruptEnemyDescriptionText = GetWheneverCorruptEnemyChantLocalized();
            }
            else
            {
                corruptEnemyDescriptionText = Format(localizationManager.GetLocalizedString(corruptEnemyMinimumChantID), minimumCorruptAmount);
            }

            return corruptEnemyDescriptionText;
        }

        public string GetWheneverCorruptEnemyChantLocalized()
        {
            return localizationManager.GetLocalizedString(wheneverCorruptEnemyChantID);
        }
    }
}
