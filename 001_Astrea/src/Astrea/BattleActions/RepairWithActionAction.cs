/*
 * Repairs companions like RepairAction and then fires a configured battle action through an
 * OmenLogic. A single cast can first flag the companion to restore its previous effects, repairs
 * through the base CastTarget and activates the omen with the cast amount. An area cast repairs
 * every target and, four frames later, activates the omen once with the amount scaled by the
 * number of targets. The description flags are only exposed for reading.
 */
using System;
using System.Collections.Generic;
using Astrea.RunModifiers;
using NaughtyAttributes;
using UnityEngine.Events;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RepairWithActionAction", menuName = "Data/Battle/Battle Actions/Hevelius/RepairWithAction Action")]
    public class RepairWithActionAction : RepairAction
    {
        [Header("RepairWithEffect Action")]
        [SerializeField] private BattleAction battleAction;
        [SerializeField] private OmenLogic actionLogic;

        [Header("Description")]
        [SerializeField] private bool useDirectDescription;
        [SerializeField] private bool allSentinels;

        [SerializeField] private bool restorePreviousEffects;

        public BattleAction BattleAction => battleAction;
        public bool UseDirectDescription => useDirectDescription;
        public bool AllSentinels => allSentinels;
        public bool RestorePreviousEffects => restorePreviousEffects;

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if(restorePreviousEffects)
            {
                // Set before CastTarget so the flag is already in place when the base repair
                // reinitializes the companion.
                GetAliveCompanion(target).GetComponent<CompanionEffects>().SetNextTimeRepairedRestorePreviousEffects(true);
            }
            CastTarget(target, source);
            actionLogic.ActivateOmen(battleAction, amount, null, source);
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            AreaCastTarget(targets, source);
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 4, () => {
                       // One activation covers all targets; e.g. amount 2 over 3 targets activates
                       // with 6.
                       actionLogic.ActivateOmen(battleAction, amount * targets.Count, null, source);
                });          
        }
    }
}
