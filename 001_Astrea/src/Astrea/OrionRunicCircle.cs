/*
 * Animates the runic circle under Orion: a corrupted circle starts in its end state. The two
 * animations tween each circle renderer's _TextTween shader float from 0 to 1 while scaling the
 * renderer to corruptedScale; the cast circle fades but is not scaled. The animations differ only
 * in duration and in that the lose-heart one also eases its scale with its curve.
 * OnCorruptedOrionPurified removes the object.
 */
using DG.Tweening;
using UnityEngine;

namespace Astrea
{
    public class OrionRunicCircle : MonoBehaviour
    {
        [Header("Purified Orion")]
        [SerializeField] private float purifiedOrionDefeatedDuration;
        [SerializeField] private AnimationCurve purifiedOrionDefeatedCurve;
        [SerializeField] private float purifiedOrionLoseHeartDuration;
        [SerializeField] private AnimationCurve purifiedOrionLoseHeartCurve;
        
        [Header("Corrupted Orion")]
        [SerializeField] private bool corruptedOrion;
        [SerializeField] private Vector3 corruptedScale;
        
        [Header("Components")]
        [SerializeField] private SpriteRenderer[] circleSpriteRenderers;
        [SerializeField] private SpriteRenderer castCircle;

        private void Start()
        {
            // A circle that starts corrupted gets at once the values the animations end on:
            // _TextTween at 1 and corruptedScale.
            if (corruptedOrion)
            {
                for (int i = 0; i < circleSpriteRenderers.Length; i++)
                {
                    MaterialPropertyBlock materialPropertyBlock = new();
                    circleSpriteRenderers[i].SetRendererFloat(materialPropertyBlock, "_TextTween", 1f);
                
                    circleSpriteRenderers[i].transform.localScale = corruptedScale;
                }
            }
        }

        [NaughtyAttributes.Button]
        public void OnPlayerCompletelyCorruptedAnimation()
        {
            for (int i = 0; i < circleSpriteRenderers.Length; i++)
            {
                MaterialPropertyBlock materialPropertyBlock = new();
                StartCoroutine(circleSpriteRenderers[i].TweenFadeRendererFloat(materialPropertyBlock, "_TextTween", 0, 1, purifiedOrionDefeatedDuration, purifiedOrionDefeatedCurve));
            
                // The scale uses DOTween's default ease here, while the float tween follows
                // purifiedOrionDefeatedCurve.
                circleSpriteRenderers[i].transform.DOScale(corruptedScale, purifiedOrionDefeatedDuration); 
            }
            
            MaterialPropertyBlock castCircleMaterialPropertyBlock = new();
            // The cast circle only fades, and its scale is left as it is.
            StartCoroutine(castCircle.TweenFadeRendererFloat(castCircleMaterialPropertyBlock, "_TextTween", 0, 1, purifiedOrionDefeatedDuration, purifiedOrionDefeatedCurve));
        }
        
        
        [NaughtyAttributes.Button]
        public void OnPlayerLoseHeartAnimation()
        {
            for (int i = 0; i < circleSpriteRenderers.Length; i++)
            {
                MaterialPropertyBlock materialPropertyBlock = new();
                StartCoroutine(circleSpriteRenderers[i].TweenFadeRendererFloat(materialPropertyBlock, "_TextTween", 0, 1, purifiedOrionLoseHeartDuration, purifiedOrionLoseHeartCurve));

                // Here the scale also follows the lose-heart curve, so the float and the scale
                // share one easing.
                circleSpriteRenderers[i].transform.DOScale(corruptedScale, purifiedOrionLoseHeartDuration)
                    .SetEase(purifiedOrionLoseHeartCurve);
            }
            
            MaterialPropertyBlock castCircleMaterialPropertyBlock = new();
            StartCoroutine(castCircle.TweenFadeRendererFloat(castCircleMaterialPropertyBlock, "_TextTween", 0, 1, purifiedOrionLoseHeartDuration, purifiedOrionLoseHeartCurve));            
        }

        public void OnCorruptedOrionPurified()
        {
            Destroy(gameObject);
        }        
    }
}
