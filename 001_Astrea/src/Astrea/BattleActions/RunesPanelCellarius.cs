/*
 * Applies one ActionValueModifier toggle to every rune shown in a rune panel and refreshes each
 * instance's action face. Three frames later it recomputes which instances show their action face,
 * using the player's active and used rune indexes and the corruption value.
 */
using System.Collections.Generic;
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    // In this script, we apply the actionValueModifier directly to every rune,
    // and then update which runeInstances show their actionFace.
    public class RunesPanelCellarius
    {
        /// <summary>
        /// Null entries in runeInstances are skipped. Each remaining rune gets its own one-element
        /// modifier list.
        /// </summary>
        public void ToggleActionValueModifier(ActionValueModifier actionValueModifier, List<RuneInstance> runeInstances,
                                                             MonoBehaviour mono,
                                                             Rune[] runes,
                                                             PlayerCurrentRunes playerCurrentRunes,
                                                             float playerCurrentCorruption)
        {
            for (int i = 0; i < runeInstances.Count; i++)
            {
                if (runeInstances[i] == null)
                    continue;

                Rune runeInstanceRune = runeInstances[i].Rune;

                List<ActionValueModifier> actionValueModifierList = new List<ActionValueModifier>
                {
                    actionValueModifier
                };

                runeInstanceRune.ToggleActionValueModifier(actionValueModifierList);

                runeInstances[i].UpdateActionFace();
            }

            // We have to do this, because we have to wait for the actionValue updates to be applied
            InvokeAlternatives.InvokeAfterMultipleFrames(mono, 3, () =>
            {
                UpdateRunesEmpower(runes, playerCurrentRunes, runeInstances, playerCurrentCorruption);
            });
        }

        /// <summary>
        /// Slot 0 skips the corruption check. It faces up when it has a BattleAction and index 0 is
        /// unused, faces down when used, and is left as it is without an action. Callers must pass
        /// at least runes.Length instance entries.
        /// </summary>
        private void UpdateRunesEmpower(Rune[] runes, PlayerCurrentRunes playerCurrentRunes, List<RuneInstance> runeInstances, float playerCurrentCorruption)
        {
            if (runes[0].BattleAction != null)
            {
                if (!playerCurrentRunes.usedRuneIndexes.Contains(0))
                {
                    runeInstances[0].ToggleActionFace(true);
                }
                else
                {
                    runeInstances[0].ToggleActionFace(false);
                }
            }

            for (int i = 1; i < runes.Length; i++)
            {
                if (runeInstances[i] == null)
                    continue;

                // From slot 1 on, an active index always faces up. Otherwise a slot faces up when
                // i is at most playerCurrentCorruption, it has an action and its rune's index is
                // unused; with corruption 2.5, slots 1 and 2 can qualify but slot 3 cannot. Every
                // other slot faces down.
                if (playerCurrentRunes.activeRuneIndexes.Contains(i))
                {
                    runeInstances[i].ToggleActionFace(true);
                }
                else if ((i <= playerCurrentCorruption) && (runes[i].BattleAction) && (!playerCurrentRunes.usedRuneIndexes.Contains(runeInstances[i].Rune.index)))
                {
                    runeInstances[i].ToggleActionFace(true);
                }
                else if (!playerCurrentRunes.activeRuneIndexes.Contains(i))
                {
                    runeInstances[i].ToggleActionFace(false);
                }
            }
        }
    }
}
