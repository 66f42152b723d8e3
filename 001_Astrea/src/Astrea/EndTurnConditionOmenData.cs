/*
 * Provides the base for omens whose battle action runs at the end of the player's turn unless a
 * condition event has already marked the omen used. Initialize hands the same OmenInstance and
 * this owner to the serialized end-of-turn helper, registers the instance for start-of-turn and
 * end-of-battle restarts, then calls InitializeCondition so subclasses can hook their event.
 * Subclasses report the event through ActivateOmen. ActivateBattleAction is the callback the
 * helper runs at end of turn.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EndTurnConditionOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/EndTurnConditionOmenData")]
    public class EndTurnConditionOmenData : OmenData
    {
        /// <summary>
        /// The helper asset is assigned in the inspector, and its owner reference is filled in at
        /// runtime by Initialize.
        /// </summary>
        [SerializeField] protected EndOfTurnForEndTurnConditionOmenData endOfTurnForEndTurnConditionOmenData;

        [System.NonSerialized] OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            base.Initialize(omenInstance);
            endOfTurnForEndTurnConditionOmenData.Initialize(omenInstance);
            // The helper learns its owner here, so its queued end-of-turn action calls
            // ActivateBattleAction on this object.
            endOfTurnForEndTurnConditionOmenData.InitializeExternal(this);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Add(omenInstance);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Add(omenInstance);

            // Called last, so subclass hooks are added after the base registration and the restart
            // lists are set up.
            InitializeCondition();
        }

        
        /// <summary>
        /// The default hooks nothing, so with this class alone no event ever calls ActivateOmen.
        /// </summary>
        public virtual void InitializeCondition()
        {
            return;
        }

        public override void ActivateOmen(GameObject target = null)
        {
            // Setting AlreadyUsed is what makes the end-of-turn helper stop queuing the battle
            // action.
            ToggleAlreadyUsed(true);
            omenInstance.DisableOmen();
            omenInstance.ToggleOmenCounter(false);
        }


        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Remove(omenInstance);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Remove(omenInstance);
            base.OmenRemoved();
        }

        public void ActivateBattleAction()
        {
            omenInstance.ActivateOmenFeedback();
            // The action runs 0.6 seconds after the feedback starts and calls the base class's
            // OmenLogicActiveOmen non-virtually with ActionValue.
            InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 0.6f, () => base.OmenLogicActiveOmen(ActionValue));
        }

        public override string OmenConvertedDescription()
        {
            return endOfTurnForEndTurnConditionOmenData.GetEndOfPlayerTurnLocalizedDescription() + localizationManager.GetLocalizedSpace() + (Smart.Format(GetOmenRawLocalizedDescription(), GetOmenConvertedDescriptionBattleAction().LowercaseFirst()));
        }
    }
}
