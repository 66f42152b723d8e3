/*
 * Registry asset that finds a dice action logic by enum value, matching the enum member's
 * identifier text against asset names in its serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/DiceActionLogicsList", fileName = "DiceActionLogicsList")]
    public class DiceActionLogicsList : ScriptableObject
    {
        public DiceActionLogic GetDiceActionLogic(DiceActionLogicEnum diceActionLogicEnum)
        {
            // Lookup relies on asset names equalling enum identifiers. For example,
            // DiceActionLogic_RandomEnemy finds only an asset named exactly
            // DiceActionLogic_RandomEnemy, and renaming either side breaks the match.
            string diceActionLogicString = diceActionLogicEnum.ToString();

            for (int i = 0; i < diceActionLogics.Count; i++)
            {
                if (diceActionLogicString == diceActionLogics[i].name)
                {
                    return diceActionLogics[i];
                }
            }

            // Null when no asset matches. With duplicate names, the first in list order wins.
            return null;
        }

        [Header("Battle Actions")]
        public List<DiceActionLogic> diceActionLogics = new List<DiceActionLogic>();

       /// <summary>
       /// Members are compared by name, so their order and numeric values do not matter to lookups.
       /// </summary>
       public enum DiceActionLogicEnum
       {
          DiceActionLogic_AllCompanions,
          DiceActionLogic_AllCompanionsFainted,
          DiceActionLogic_AllEnemies,
          DiceActionLogic_AllTargets,
          DiceActionLogic_ChooseCompanion,
          DiceActionLogic_ChooseCompanionAliveOrFainted,
          DiceActionLogic_ChooseCompanionFainted,
          DiceActionLogic_ChooseDice,
          DiceActionLogic_ChooseEnemy,
          DiceActionLogic_ChooseEnemyDice,
          DiceActionLogic_ChoosePlayer,
          DiceActionLogic_ChoosePlayerDice,
          DiceActionLogic_ChooseSelfTarget,
          DiceActionLogic_ChooseTarget,
          DiceActionLogic_NoTarget,
          DiceActionLogic_RandomCompanion,
          DiceActionLogic_RandomCompanionXTimes,
          DiceActionLogic_RandomEnemy,
          DiceActionLogic_RandomEnemyXTimes,
          DiceActionLogic_RandomTarget,
          DiceActionLogic_RandomTargetXTimes,
       }
   }
}
