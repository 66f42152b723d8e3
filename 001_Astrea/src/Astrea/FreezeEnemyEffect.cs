/*
 * Counts a freeze down by one on each activation and hands the new count back; when the count
 * reaches zero, RemoveEffect is called with that zero count.
 */
using Astrea;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Rendering;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FreezeEnemyEffect", menuName = "Data/Battle/Effects/Freeze Enemy Effect")]
    public class FreezeEnemyEffect : Effect
    {
        [SerializeField] private float freezeColorTransitionDuration;

        [Header("Freeze Color")] [SerializeField]
        private Color freezeColor = Color.blue;


        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            var corruptedAnimalSpriteControl = effectOwner.GetComponent<CorruptedAnimalSpriteControl>();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Example: 3 stacks activate to 2, while 1 stack drops to 0, triggers removal and
            // returns 0. An amount of 0 yields -1 and does not remove.
            int remainingEffectAmount = effectAmount - 1;
            if (remainingEffectAmount == 0)
            {
                RemoveEffect(remainingEffectAmount, effectOwner);
            }

            return remainingEffectAmount;
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            var corruptedAnimalSpriteControl = effectOwner.GetComponent<CorruptedAnimalSpriteControl>();
        }
    }
}
