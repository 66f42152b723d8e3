/*
 * Follows the same end-turn condition flow as EndTurnConditionOmenData, built on the dice-tier
 * omen base instead. Its ActivateOmen override replaces the inherited activation with marking the
 * omen used and disabling the instance, so the battle action runs only through
 * ActivateBattleAction. The end-of-turn helper invokes ActivateBattleAction while the omen is
 * unused. Initialize wires the helper to this owner and registers the instance for start-of-turn
 * and end-of-battle restarts, and OmenRemoved takes it back out of both lists.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EndTurnConditionSpecificDiceTierOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/EndTurnConditionSpecificDiceTierOmenData")]

    public class EndTurnConditionSpecificDiceTierOmenData : OnSpecificDiceTierOmenData
    {
        [SerializeField] protected EndOfTurnForEndTurnConditionOmenData endOfTurnForEndTurnConditionOmenData;
        /// <summary>
        /// Protected so that subclasses such as the counting variant can update the same instance's
        /// counter display.
        /// </summary>
        [System.NonSerialized] protected OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            base.Initialize(omenInstance);
            endOfTurnForEndTurnConditionOmenData.Initialize(omenInstance);
            endOfTurnForEndTurnConditionOmenData.InitializeExternal(this);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Add(omenInstance);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Add(omenInstance);
        }

        /// <summary>
        /// The override does not call base.ActivateOmen, so reaching the condition never fires the
        /// dice-tier battle action directly.
        /// </summary>
        public override void ActivateOmen(GameObject target = null)
        {
            ToggleAlreadyUsed(true);
            omenInstance.DisableOmen();
            omenInstance.ToggleOmenCounter(false);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Remove(omenInstance);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Remove(omenInstance);
        }

        public void ActivateBattleAction()
        {
            omenInstance.ActivateOmenFeedback();
            // After a 0.6-second delay, this calls the dice-tier base's OmenLogicActiveOmen
            // non-virtually with ActionValue, bypassing any override in this class chain.
            InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 0.6f, () => base.OmenLogicActiveOmen(ActionValue));
        }

        public override string OmenConvertedDescription()
        {
            return endOfTurnForEndTurnConditionOmenData.GetEndOfPlayerTurnLocalizedDescription() + localizationManager.GetLocalizedSpace() + Smart.Format(GetOmenRawLocalizedDescription(), GetOmenConvertedDescriptionBattleAction().LowercaseFirst()); ;
        }
    }
}
