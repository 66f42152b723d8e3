using DG.Tweening;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Tweens a float of a sprite's material, for example a background's colour lerp, from 0 to
    /// 1.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteRendererDoTweenAnimation : MonoBehaviour
    {
        [SerializeField] private string propertyName = "_Lerp";
        [SerializeField] private float duration = 1f;
        [SerializeField] private float delay;
        [SerializeField] private Ease ease = Ease.Linear;

        private Material Material => GetComponent<SpriteRenderer>().material;

        public void Play()
        {
            Material.SetFloat(propertyName, 0f);
            DOTween.To(() => Material.GetFloat(propertyName), value => Material.SetFloat(propertyName, value), 1f, duration)
                .SetAs(new TweenParams().SetDelay(delay).SetEase(ease));
        }

        /// <summary>
        /// Jumps to the end of the animation.
        /// </summary>
        public void SetLerpToOne()
        {
            Material.SetFloat(propertyName, 1f);
        }
    }
}
