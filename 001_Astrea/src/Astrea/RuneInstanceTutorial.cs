/*
 * Loops a tutorial rune. Start gives its Image a private copy of the material with a fixed outline
 * brightness. It then builds an endlessly repeating DOTween sequence: a move to a target followed
 * by a pause. The target is either a world position passed through SetDynamicFinalPosition, or a
 * serialized local position on the RectTransform. OnCorruptedAntiquarianPurified destroys the
 * object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using NaughtyAttributes;

namespace Astrea
{
    public class RuneInstanceTutorial : MonoBehaviour
    {
        [SerializeField] private Image runeOutlineShader;
        [SerializeField] private float defaultOutlineBrightness;
        [SerializeField, HideIf("enableDynamicFinalPosition")] private Vector3 finalPosition;
        [SerializeField] private bool enableDynamicFinalPosition;
        [SerializeField] private float animationDuration;
        [SerializeField] private Ease animationEase;
        [SerializeField] private float loopDelay;
        private Vector3 dynamicFinalPosition;

        /// <summary>
        /// PlayAnimation reads this value only once, in Start, so it must be set before Start runs.
        /// </summary>
        public void SetDynamicFinalPosition(Vector3 dynamicFinalPosition)
        {
            this.dynamicFinalPosition = dynamicFinalPosition;
        }

        private void Start()
        {
            // Copying the material keeps the brightness change from reaching other Images that
            // share the original material.
            runeOutlineShader.material = Instantiate(runeOutlineShader.material);
            runeOutlineShader.material.SetFloat("_Brightness", defaultOutlineBrightness);
            PlayAnimation();
        }

        private void PlayAnimation()
        {
            Sequence sequence = DOTween.Sequence();
            if (enableDynamicFinalPosition)
            {
                sequence.Append(transform.DOMove(dynamicFinalPosition, animationDuration).SetEase(animationEase));
                sequence.AppendInterval(loopDelay);
                // -1 loops forever. Each loop restarts the whole sequence, so the rune jumps back
                // to where the move began.
                sequence.SetLoops(-1);
            }
            else
            {
                // Local movement on the RectTransform, unlike the world-space DOMove in the
                // dynamic branch.
                sequence.Append(GetComponent<RectTransform>().DOLocalMove(finalPosition, animationDuration).SetEase(animationEase));
                sequence.AppendInterval(loopDelay);
                sequence.SetLoops(-1);
            }
        }

        public void OnCorruptedAntiquarianPurified()
        {
            Destroy(gameObject);
        }
    }
}
