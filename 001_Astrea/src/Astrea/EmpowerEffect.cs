/*
 * Applies an action value modifier to the owner's UnitEffects. Every initialize, increase and
 * decrease calls ActivateEffect, which toggles a modifier carrying the current amount and the
 * configured interaction type, either at once or after a frame. Removal toggles a modifier with
 * amount 0 and runs the base cleanup. When doom is set, removal also pulls the looping VFX stored
 * under the owner and the outbreak effect asset, and pools it.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "EmpowerEffect", menuName = "Data/Battle/Effects/Empower Effect")]
    public class EmpowerEffect : Effect
    {
        [Header("Interaction Type")]
        [SerializeField]
        private BattleActionInteractionEnum battleActionInteractionEnum;
        [SerializeField]
        private bool doom;
        [SerializeField]
        [ShowIf("doom")]
        private OutbreakEffect outbreakEffect;
        /// <summary>
        /// Defers the toggle through InvokeAfterFrame on the shared coroutine handler instead of
        /// running it immediately.
        /// </summary>
        [SerializeField]
        private bool waitFewFramesToApply;

        public BattleActionInteractionEnum BattleActionInteractionEnum => battleActionInteractionEnum;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
	        ActivateEffect(effectAmount, effectOwner);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
			ActivateEffect(effectAmount, effectOwner);
        }

        public override void EffectDecreased(int effectAmount, GameObject effectOwner)
        {
	        ActivateEffect(effectAmount, effectOwner);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
			// The closure captures effectAmount and effectOwner, so a deferred call uses this
			// call's values.
			UnityEngine.Events.UnityAction unityAction = delegate ()
			{
				effectOwner.GetComponent<UnitEffects>().ToggleActionValueModifier(new ActionValueModifier(effectAmount, battleActionInteractionEnum));
			};

			if (waitFewFramesToApply)
				InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, unityAction, false);
			else
				unityAction.Invoke();

	        return effectAmount;
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
	        // Passes amount 0 with the same interaction type, and runs at once even when
	        // waitFewFramesToApply is set.
	        effectOwner.GetComponent<UnitEffects>().ToggleActionValueModifier(new ActionValueModifier(0, battleActionInteractionEnum));

	        base.RemoveEffect(effectAmount, effectOwner);
	        if (doom)
	        {
		        // Looks up by the outbreak effect asset, not this one, so it finds the instance
		        // registered under that asset for this owner.
		        GalreNia.VFXHolder vfxInstance = ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, outbreakEffect);
		        if (vfxInstance != null)
		        {
			        GameObject vfxGameObjectToDestroy = vfxInstance.VFXInstance;
			        vfxGameObjectToDestroy.GetComponent<ParticleEmissionController>().SetActive(false);

			        ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfxGameObjectToDestroy, 2f);
		        }
	        }
        }

        /// <summary>
        /// End of battle runs the full removal, including the doom VFX cleanup, rather than only
        /// the base cleanup.
        /// </summary>
        public override void OnRemoveEffectEndOfBattle(int effectAmount, GameObject effectOwner)
        {
	        RemoveEffect(effectAmount, effectOwner);
        }
    }
}
