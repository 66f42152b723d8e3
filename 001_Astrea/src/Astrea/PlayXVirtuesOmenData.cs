/*
 * Counts virtues the player plays and activates its action through the omen logic, optionally
 * within a single turn. Initialize registers a callback on MiscOmensHandler and, in single-turn
 * mode, puts the instance on the start-of-turn and end-of-battle restart lists; OmenRemoved undoes
 * both under the same flag. As a run modifier, it skips all counter display and feedback. An
 * option forces the corruption modifier that blocks corruption increases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Astrea;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "PlayXVirtuesOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/PlayXVirtuesOmenData")]
    public class PlayXVirtuesOmenData : OmenData
    {
        [Header("PlayXVirtuesOmenData")]
        [SerializeField] bool playXVirtuesInASingleTurn;
        /// <summary>
        /// When set, OmenLogicActiveOmen passes CANTBEINCREASEDCORRUPTION, and the description
        /// gains an extra line saying so.
        /// </summary>
        [SerializeField] bool corruptionNotIncreasedByCorruptionModifier;

        [Header("Run Modifier")]
        [SerializeField] bool usedAsRunModifierOmenData;

        [NonSerialized] OmenInstance omenInstance;
        [NonSerialized] Action omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;

            if (playXVirtuesInASingleTurn)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Add(omenInstance);
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Add(omenInstance);
            }

            omenAction = OmenAction(omenInstance);
            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerPlayVirtueOmenAction.Add(omenAction);
        }

        public System.Action OmenAction(OmenInstance omenInstance)
        {
            return delegate
            {
                // Once marked used, the callback ignores further virtues until AlreadyUsed is
                // cleared.
                if(AlreadyUsed)
                {
                    return;
                }

                ActivateOmen();

                // A counter of 0 right after ActivateOmen runs the trigger branch. In single-turn
                // mode, that marks the omen used and, outside run-modifier use, hides its counter
                // and disables it.
                if (counter == 0)
                {
                    if (playXVirtuesInASingleTurn)
                    {
                        ToggleAlreadyUsed(true);
                        if(!usedAsRunModifierOmenData)
                        {
                            omenInstance.ToggleOmenCounter(false);
                            omenInstance.DisableOmen();
                        }
                    }

                    if (!usedAsRunModifierOmenData)
                    {
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                        omenInstance.StopBlinkingFeedback();
                    }
                }

                // The counter display is refreshed only while the omen is still live and shown;
                // blinking starts when the counter reaches TriggerAmount - 1, for example 2 when
                // TriggerAmount is 3.
                if(!AlreadyUsed && !usedAsRunModifierOmenData)
                {
                    omenInstance.UpdateOmenCounter();

                    if (counter == TriggerAmount - 1)
                    {
                        omenInstance.PlayBlinkingFeedback();
                    }
                }
            };
        }

        protected override void OmenLogicActiveOmen(int actionAmount, GameObject target = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            // Whatever modifier the caller passed is replaced: CANTBEINCREASEDCORRUPTION when the
            // flag is set, NONE otherwise.
            if(corruptionNotIncreasedByCorruptionModifier)
            {
                base.OmenLogicActiveOmen(actionAmount, target, CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION);
                return;
            }

            base.OmenLogicActiveOmen(actionAmount, target, CorruptionPurifyModifierEnum.NONE);
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();

            if (playXVirtuesInASingleTurn)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Remove(omenInstance);
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Remove(omenInstance);
            }

            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerPlayVirtueOmenAction.Remove(omenAction);
        }

        protected override string GetOmenRawLocalizedDescription()
        {
            if (playXVirtuesInASingleTurn)
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("PlayXVirtuesInASingleTurn");
            }
            else if(EnableOmenCounter)
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("EveryXTimesPlayVirtue");
            }
            else
            {
                // The longer " {0}" is removed first so the space before the placeholder goes too;
                // in the reverse order, that space would remain.
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedWheneverPlayAVirtue().Replace(" {0}", "").Replace("{0}", "");
            }
        }

        public override string OmenConvertedDescription()
        {
            string corruptionNotIncreasedByCorruptionModifierText = "";
            if(corruptionNotIncreasedByCorruptionModifier)
            {
                corruptionNotIncreasedByCorruptionModifierText = "\n" + localizationManager.GetLocalizedCorruptionNotIncreasedByCorruptionModifier();
            }

            return base.OmenConvertedDescription() + corruptionNotIncreasedByCorruptionModifierText;
        }
    }
}
