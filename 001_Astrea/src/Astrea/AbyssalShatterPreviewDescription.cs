/*
 * Supplies the number shown in an AbyssalShatterAction preview. The equation part is stripped from
 * the modified amount, and the action's GetPurificationAmount converts that base value into the
 * previewed purification.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AbyssalShatterPreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Cellarius/AbyssalShatterPreviewDescription", order = 0)]
    public class AbyssalShatterPreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            AbyssalShatterAction abyssalShatterAction = (battleAction as AbyssalShatterAction);
            return abyssalShatterAction.GetPurificationAmount(GetAmountWithoutEquation(amountModified));
        }
    }
}
