/*
 * Returns the inherited localized description, looked up from the asset's ID, unchanged as the
 * text shown after the start of battle.
 */
using GalreNia.ObjectManagement;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "CursedInventoryRunModifier", menuName = "Data/RunModifiers/CursedInventoryRunModifier", order = 0)]
    public class CursedInventoryRunModifier : StartOfBattleRunModifier
    {
        protected override string GetAfterStartOfBattleDescription()
        {
            return localizedDescription;
        }
    }
}
