/*
 * Registers itself on the manager during the pass before assets are reset. It can build a set of
 * empty runes.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
	[CreateAssetMenu(fileName = "VirtuelessRunModifier", menuName = "Data/RunModifiers/VirtuelessRunModifier", order = 0)]
    public class VirtuelessRunModifier : RunModifier
    {
        public override void InitializeNewRunBeforeResetAssetsToDefaultState()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.VirtuelessRunModifier = this;
        }

        #region Custom
        
        /// <summary>
        /// Returns seven new runes with an empty name, a zero value and null references, each
        /// carrying its own array index from 0 to 6.
        /// </summary>
        public BattleActions.Rune[] GetCurrentRunesToNoVirtue()
        {
            BattleActions.Rune[] runes = new BattleActions.Rune[7];
            for (int i = 0; i < runes.Length; i++)
            {
                runes[i] = new BattleActions.Rune("", 0, null, i,
                    null);
            }

            return runes;
        }

        #endregion
    }
}
