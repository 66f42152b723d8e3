/*
 * Moves the GameObject it sits on in two ways: short shakes run by CoroutineUtility.ShakeRoutine
 * with the inspector curve, and one-second horizontal tweens that slide it to a left, right or
 * centre x position as turns change. Whether shakes play is loaded from the save system at Start
 * and can then be switched by OnScreenShakeToggle. Start also builds the shared tween settings, so
 * the parallax methods rely on it having run first.
 */
using DG.Tweening;
using UnityEngine;
using NaughtyAttributes;
using GalreNia.Variables;

namespace Astrea
{
    public class CameraHandler : MonoBehaviour
    {
        [Header("ScreenShake")]
        [SerializeField] private float shakePower;
        [SerializeField] private float shakeDuration;
        [SerializeField] private AnimationCurve shakeCurve = null;
        [SerializeField] private SaveSystem saveSystem;

        [Header("Roll Dice ScreenShake")]
        [SerializeField] private float rollDiceShakePower;
        [SerializeField] private float rollDiceShakeDuration;

        [Header("Parallax")]
        [SerializeField] private FloatReference parallaxMovementAmountFloatReference;
        /// <summary>
        /// Read on each call, so a change to the shared float takes effect at the next turn change.
        /// </summary>
        private float parallaxMovementAmount => parallaxMovementAmountFloatReference.Value;
        private DG.Tweening.TweenParams tweenParams;

        private bool screenShakeEnabled = true;

        private void Start()
        {
            screenShakeEnabled = saveSystem.LoadScreenShake();

            // Shared by all the parallax tweens; OutQuart starts fast and slows into the target.
            tweenParams = new TweenParams().SetEase(Ease.OutQuart);
        }

        #region ScreenShake
        public void OnScreenShakeToggle(bool enabled)
        {
            screenShakeEnabled = enabled;
        }

        public void OnScreenShake(float power, float duration)
        {
            // With shaking off, the request is dropped rather than queued.
            if (screenShakeEnabled)
            {
                CoroutineUtility.ShakeRoutine(this, transform, duration, power, shakeCurve, null);
            }
        }

        [Button]
        public void OnScreenShakeDefault()
        {
            OnScreenShake(shakePower, shakeDuration);
        }

        public void OnRollDicesScreenShake()
        {
            OnScreenShake(rollDiceShakePower, rollDiceShakeDuration);
        }

        public void OnRollDices()
        {
            OnScreenShake(rollDiceShakePower, rollDiceShakeDuration);
        }
        #endregion

        #region Parallax
        public void OnStartPlayerTurn()
        {
            // DOMoveX sets an absolute world x, so with an amount of 0.5 the player turn tweens x
            // to -0.5 over one second from wherever the camera is.
            transform.DOMoveX(-parallaxMovementAmount, 1).SetAs(tweenParams);
        }

        public void OnStartEnemyTurn()
        {
            transform.DOMoveX(parallaxMovementAmount, 1).SetAs(tweenParams);
        }

        public void OnStartDrawTurn()
        {
            transform.DOMoveX(0, 1).SetAs(tweenParams);
        }

        public void OnStartEndOfBattleState()
        {
            OnStartDrawTurn();
        }

        public void OnMoveCameraToCenter()
        {
            OnStartDrawTurn();
        }
        #endregion
    }
}
