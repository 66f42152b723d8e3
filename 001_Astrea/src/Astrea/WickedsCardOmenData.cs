/*
 * Works as a two-step omen: the dice-tier activation only sets triggered, because
 * OmenLogicActiveOmen is overridden. While triggered is set, the WickedsCardOmenAction delegate
 * placed on MiscOmensHandler runs BattleAction against the given target whenever the player is the
 * source. ResetWickedsCardOmenAction clears triggered for a player source. A companion
 * start-of-battle omen data is initialized and removed alongside, and the description starts with
 * its action text.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "WickedsCardOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/WickedsCardOmenData")]
    public class WickedsCardOmenData : OnSpecificDiceTierOmenData
    {
        [SerializeField] OnStartOfBattleOmenData onStartOfBattleOmenData;
        /// <summary>
        /// Shown in the inspector without being saved, and reset to false in every Initialize.
        /// </summary>
        [ShowNonSerializedField] bool triggered;

        public override void Initialize(OmenInstance omenInstance)
        {
            triggered = false;
            base.Initialize(omenInstance);
            onStartOfBattleOmenData.Initialize(omenInstance);
            // Plain assignment replaces whatever delegate was stored before, so only one holder of
            // these two callbacks exists at a time, and OmenRemoved sets both to null.
            ReferenceSingleton<MiscOmensHandler>.Instance.WickedsCardOmenAction = (GameObject source, GameObject target) =>
            {
                if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                {
                    if (triggered)
                    {
                        // Firing does not clear triggered, so the action repeats on each call
                        // until the reset callback runs for a player source.
                        OmenLogic.ActivateOmen(BattleAction, ActionValue, target);
                    }
                }
            };

            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction = (GameObject source) =>
            {
                if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                {
                    if (triggered)
                    {
                        triggered = false;
                    }
                }
            };
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            onStartOfBattleOmenData.OmenRemoved();

            ReferenceSingleton<MiscOmensHandler>.Instance.WickedsCardOmenAction = null;
            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            return onStartOfBattleOmenData.GetOmenConvertedDescriptionBattleAction() + "\n" + base.OmenConvertedDescription();
        }

        protected override void OmenLogicActiveOmen(int actionAmount, GameObject target = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            // Replaces the inherited action entirely; actionAmount, target and the modifier are
            // ignored, and only the flag is set.
            triggered = true;
        }

        protected override string GetFirstPartAfterDicerTierPlayerLocalizedDescription()
        {
            // The template receives ActionValue as {0} and the action's description name as {1}.
            return Smart.Format(GetOmenRawLocalizedDescription(), ActionValue, BattleAction.GetActionNameForDescription());
        }
    }
}
