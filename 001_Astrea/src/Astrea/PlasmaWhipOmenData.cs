/*
 * On start, moves one rune on the runes panel. It takes the highest-index slot that has a battle
 * action, clears it, and adds that action and value into the lowest-index empty slot found
 * afterward. It then runs the inherited new-rune setup and registers a callback on
 * MiscOmensHandler that activates a serialized action face each time the player plays a virtue.
 * OmenRemoved unregisters that callback before the base removal.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlasmaWhipOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/PlasmaWhipOmenData")]
    public class PlasmaWhipOmenData : OnNewRuneOmenData
    {
        [SerializeField]
        private OmenLogicActionFace omenLogicActionFace;

        [System.NonSerialized]
        private System.Action omenAction;

        [System.NonSerialized]
        private Rune oldRuneLoseRuneLeftmost;

        [System.NonSerialized]
        private Rune oldRuneLoseRuneRightmost;

        /// <summary>
        /// The component is looked up from the GameObject reference on every access, so it follows
        /// whichever panel the reference currently holds.
        /// </summary>
        private RunesPanelInitializer runesPanelInitializer => runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>();

        public override void Initialize(OmenInstance omenInstance)
        {
            // Remove leftmost rune
            int leftmostVirtueIndex = GetLeftmostVirtueIndex();
            if (leftmostVirtueIndex != -1)
            {
                Rune LeftmostVirtue = runesPanelInitializer.Runes[leftmostVirtueIndex];
                // Copies the face name, value, action and index before the slot is replaced,
                // because the later add needs this action and value.
                oldRuneLoseRuneLeftmost = new Rune(LeftmostVirtue.FaceName, LeftmostVirtue.ActionValue, LeftmostVirtue.BattleAction, LeftmostVirtue.index, null);
                runesPanelInitializer.ReplaceRuneWithNewRune(null, 0, leftmostVirtueIndex, false);
            }

            // Place to rightmost
            int emptyRightmostIndex = GetEmptyRightmostIndex();
            // The leftmost index must have been found, because oldRuneLoseRuneLeftmost is only
            // filled in that case. When there is no empty slot, the removed action is not placed
            // anywhere.
            if (leftmostVirtueIndex != -1 && emptyRightmostIndex != -1)
            {
                Rune RightmostVirtue = runesPanelInitializer.Runes[emptyRightmostIndex];
                oldRuneLoseRuneRightmost = new Rune(RightmostVirtue.FaceName, RightmostVirtue.ActionValue, RightmostVirtue.BattleAction, RightmostVirtue.index, null);
                runesPanelInitializer.AddNewRune(oldRuneLoseRuneLeftmost.BattleAction, oldRuneLoseRuneLeftmost.ActionValue, emptyRightmostIndex);
            }

            base.Initialize(omenInstance);

            // Apply omen
            omenAction = () => omenLogicActionFace.ActivateOmen();
            // Added after base.Initialize, and OmenRemoved removes this same delegate.
            MiscOmensHandler.Instance.OnPlayerPlayVirtueOmenAction.Add(omenAction);
        }

        /// <summary>
        /// Scans from the last slot downward, so it returns the highest index whose BattleAction is
        /// set, or -1 when every slot is empty. For slots [A, null, B] it returns 2.
        /// </summary>
        private int GetLeftmostVirtueIndex()
        {
            Rune[] runes = runesPanelInitializer.Runes;
            for (int i = runes.Length - 1; i >= 0; i--)
            {
                if (runes[i].BattleAction != null)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Scans upward and returns the first slot without a BattleAction, or -1 when every slot is
        /// filled. For [A, null, null] it returns 1.
        /// </summary>
        private int GetEmptyRightmostIndex()
        {
            Rune[] runes = runesPanelInitializer.Runes;
            for (int i = 0; i < runes.Length; i++)
            {
                if (runes[i].BattleAction == null)
                {
                    return i;
                }
            }

            return -1;
        }

        public override void OmenRemoved()
        {
            MiscOmensHandler.Instance.OnPlayerPlayVirtueOmenAction.Remove(omenAction);

            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            // The action face's text is inserted into the localized whenever-you-play-a-virtue
            // template.
            string omenLogicDescription = Smart.Format(localizationManager.GetLocalizedWheneverPlayAVirtue(), omenLogicActionFace.GetActionDescription());

            return $"{omenLogicDescription}" +
                   $"\n" +
                   $"{GetOmenRawLocalizedDescription()}" +
                   $"\n" +
                   $"{base.OmenConvertedDescription()}";
        }
    }
}
