/*
 * Plays the blinking feedback on this effect's active instance on its owner as soon as the effect
 * is initialized; it adds no other behavior.
 */
using Astrea;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MinimizeEffect", menuName = "Data/Battle/Effects/Enemy/Minimize Effect")]
    public class MinimizeEffect : Effect
    {
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            effectOwner.GetComponent<UnitEffects>().IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
        }
    }
}
