/*
 * At start of battle, sets the player's max hearts to a serialized value by raising an IntEvent,
 * and restores the character's starting hearts on removal. It also runs the inherited
 * start-of-battle behavior, can chain a nested start-of-turn omen asset, and can switch on the
 * NadirRing flag on CellariusOmensHandler. Initialize and OmenRemoved mirror each other for each
 * of these parts, and the description stacks the matching text pieces.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ModifyHeartWithEffectOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/ModifyHeartWithEffectOmenData")]
    public class ModifyHeartWithEffectOmenData : OnStartOfBattleOmenData
    {
        [Header("ModifyHeartWithEffect Omen")]
        [SerializeField]
        private IntEvent OnModifyMaxHearts;

        [SerializeField]
        private int heartsAmount;

        private const string modifyHeartChantID = "ModifyHeartChant";

        public string ModifyHeartChantID { get => modifyHeartChantID; }

        [SerializeField]
        private bool enableStartOfTurnOmenData;

        /// <summary>
        /// ShowIf only hides this field in the Inspector when the toggle is off. The same toggle
        /// decides at runtime whether the nested asset is used.
        /// </summary>
        [SerializeField, ShowIf("enableStartOfTurnOmenData")]
        private OnStartOfTurnOmenData onStartOfTurnOmenData;

        [SerializeField]
        private bool addDirectDescriptionBeforeHeartModifiedDescription;

        [SerializeField]
        private bool nadirRing;

        public override void Initialize(OmenInstance omenInstance)
        {
            if (nadirRing)
            {
                CellariusOmensHandler.Instance.NadirRingOmenActive = true;
            }

            omenInstance.EnqueueOmenFeedbackAndPlay();

            // The raised value is the new maximum, not a delta, which is why OmenRemoved raises
            // the starting hearts rather than the negated amount.
            OnModifyMaxHearts.Raise(heartsAmount);

            // OnStartOfBattle Omendata call
            base.Initialize(omenInstance);

            if (enableStartOfTurnOmenData)
            {
                // The nested asset is initialized with this same OmenInstance, so its feedback
                // plays on this omen.
                onStartOfTurnOmenData.Initialize(omenInstance);
            }
        }

        public override void OmenRemoved()
        {
            if (nadirRing)
            {
                CellariusOmensHandler.Instance.NadirRingOmenActive = false;
            }

            // OnStartOfBattle Omendata call
            base.OmenRemoved();

            // Resets to the current character's StartingHearts, whatever heartsAmount was.
            OnModifyMaxHearts.Raise(AssetsReference.Instance.PlayerRunData.CurrentCharacter.StartingHearts);

            if (enableStartOfTurnOmenData)
            {
                onStartOfTurnOmenData.OmenRemoved();
            }
        }

        public override string OmenConvertedDescription()
        {
            // Each optional part carries its own trailing newline, so an omitted part leaves no
            // blank line, and the chant text always comes last.
            string OnStartOfTurnOmenDataDescription = enableStartOfTurnOmenData ? onStartOfTurnOmenData.OmenConvertedDescription() + "\n" : "";

            return $"{base.OmenConvertedDescription()}" +
                $"\n" +
                $"{OnStartOfTurnOmenDataDescription}" +
                $"{(addDirectDescriptionBeforeHeartModifiedDescription ? GetOmenRawLocalizedDescription() + "\n" : "")}" +
                $"{GetModifyHeartsChantLocalizedDescription()}";
        }

        public string GetModifyHeartsChantLocalizedDescription()
        {
            return LocalizationManager.Instance.GetLocalizedString(modifyHeartChantID);
        }
    }
}
