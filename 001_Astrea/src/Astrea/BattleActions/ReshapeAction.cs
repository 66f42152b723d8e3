/*
 * Turns targets' dice faces into a configured battle action with a set value. AreaCastTarget
 * simply runs CastTarget on each target in list order. CastTarget blinks the target's sprite and
 * asks its UnitsDiceActivation to transfigure the faces. With VFX enabled, it plays the sound once
 * and attaches one particle follower to each returned die.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ReshapeAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Reshape Action")]
    public class ReshapeAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField]
        private BattleAction actionToTransfigure;

        [SerializeField] int actionValue;

        public BattleAction ActionToTransfigure => actionToTransfigure;
        public int ActionValue => actionValue;

        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                CastTarget(targets[i], source);
            }
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            target.GetComponent<SpriteControl>().OnBlink();

            // Transfiguration happens whether or not VFX is enabled.
            List<DiceInstance> instantiatedDices = target.GetComponent<UnitsDiceActivation>().TransfigureDiceFace(actionToTransfigure, actionValue);

            if (IsVFXEnabled())
            {
                PlaySFX();

                // One particle per transfigured die, so an empty list still plays the sound but
                // spawns no particles.
                for (int i = 0; i < instantiatedDices.Count; i++)
                {
                    GetVFX(4f).GetComponent<ParticleFollower>().Initialize(instantiatedDices[i]);
                }
            }
        }
    }
}
