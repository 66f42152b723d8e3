/*
 * Repairs a companion and gives it an effect of the cast amount. WasBoosted is read before
 * InitializeCompanion, and five frames later the effect is added to the repaired companion, then
 * activated at once unless blast is set. After five more frames the companion's dice are spawned
 * with the saved boost state and the VFX is played, instead of going through the base CastTarget.
 */
using System;
using System.Collections.Generic;
using Astrea.RunModifiers;
using NaughtyAttributes;
using UnityEngine.Events;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RepairWithEffectAction", menuName = "Data/Battle/Battle Actions/Hevelius/RepairWithEffect Action")]
    public class RepairWithEffectAction : RepairAction
    {
        [Header("RepairWithEffect Action")]
        [SerializeField] private Effect effect;

        [SerializeField] private bool blast;

        public Effect Effect => effect;

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState);

            GameObject aliveCompanion = GetAliveCompanion(target);
            bool wasBoosted = aliveCompanion.GetComponent<CompanionEffects>().WasBoosted;

            InitializeCompanion(target, true);

            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 5, () => {
                // Same lookup as GetAliveCompanion, done again after the delay.
                UnitEffects unitEffects = target.transform.parent.parent.GetFirstChild().GetComponent<UnitEffects>();
                unitEffects.AddEffect(effect, amount);

                if(!blast)
                {
                    // Without blast the new effect is triggered immediately; with blast it is only
                    // added.
                    unitEffects.IsEffectActiveWithActivation(effect);
                }

                List<bool> boostedList = new List<bool>();
                boostedList.Add(wasBoosted);
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 5, () => {
                SpawnCompanionDice(new List<GameObject>{ aliveCompanion }, false, source, boostedList);
                SpawnVFX(GetVFXOwnerPosition(target), 5f);
                });
                
            });
        }
    }
}
