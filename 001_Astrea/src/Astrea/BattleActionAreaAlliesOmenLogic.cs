/*
 * Applies a battle action as an area cast to every active companion plus the player. The
 * companions come from the CurrentCompanions asset and the player object from the BattleHandler
 * singleton.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionAreaAlliesOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionAreaAllies Omen Logic")]
    public class BattleActionAreaAlliesOmenLogic : OmenLogic
    {
        #region Enemies
        [Header("Enemies")]
        [SerializeField] private CurrentCompanions currentCompanions;
        #endregion

        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // The player is appended to the list returned by Duplicate, never to ActiveCompanions
            // directly. The target, modifier and playSFX parameters are not used.
            List<GameObject> allies = currentCompanions.ActiveCompanions.Duplicate();
            allies.Add(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);

            battleAction.AreaCastTargetAmount(allies, actionValue, source);
        }
        #endregion
    }
}
