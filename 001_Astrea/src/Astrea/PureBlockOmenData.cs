/*
 * Fires only when the corruption meets the minimum and the corrupted target has the light shield
 * effect active. Initialize builds its own delegate instead of calling base.Initialize and
 * registers it through the base subscribe method, so the base OmenRemoved still removes it.
 */
using UnityEngine;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PureBlockOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/PureBlock Omen Data")]
    public class PureBlockOmenData : OnPlayerCorruptOmenData
    {
        [Header("Pure Block Omen Data")]
        [SerializeField]
        Effect lightShieldEffect;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = delegate (GameObject target, GameObject source, int corruptAmount)
            {
                if (IsMinimumCorruptAmount(corruptAmount) && target.GetComponent<UnitEffects>().IsEffectActive(lightShieldEffect, false, true))
                {
                    // Feedback and activation are deferred by one frame after the corruption
                    // event.
                    InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, delegate
                    {
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                        ActivateOmen(target);

                    });
                }
            };

            SubscribeActionToMiscOmensHandler();
        }
    }
}
