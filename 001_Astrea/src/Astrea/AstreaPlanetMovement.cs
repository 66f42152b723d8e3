/*
 * Scrolls a planet horizontally on an endless loop and swaps its sprite each time the loop
 * restarts. Start snaps the object to the starting x and begins a single speed-based tween whose
 * step callback cycles through the sprite array.
 */
using DG.Tweening;
using GalreNia;
using UnityEngine;

namespace Astrea
{
    public class AstreaPlanetMovement : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer planetSpriteRenderer;
        [SerializeField]
        private Sprite[] planetSprites;
        [SerializeField]
        private Transform startingPosition;
        [SerializeField]
        private float movementAmount;
        [SerializeField]
        private float planetSpeed;
        /// <summary>
        /// Index of the sprite shown; it advances and wraps in the loop callback.
        /// </summary>
        private int currentPlanetIndex = 0;

        private void Start()
        {
            transform.SetLocalX(startingPosition.localPosition.x);
            // Speed-based means planetSpeed is units per second; relative means the end value is
            // an offset from the current x; the tween is kept alive and loops forever with
            // Restart.
            TweenParams tweenParams = new TweenParams().SetEase(Ease.Linear).SetSpeedBased(true).SetRelative(true).SetAutoKill(false).SetLoops(-1, LoopType.Restart);

            tweenParams.OnStepComplete(() =>
            {
                currentPlanetIndex++;
                // Wraps the index, so with three sprites it runs 1, 2, 0, 1, and so on.
                if(currentPlanetIndex == planetSprites.Length){
                    currentPlanetIndex = 0;
                }
                planetSpriteRenderer.sprite = planetSprites[currentPlanetIndex];
            });

            // The offset is startingPosition x minus movementAmount; with a start x of 10 and a
            // movementAmount of 20, each loop moves from 10 to 0.
            transform.DOLocalMoveX(startingPosition.localPosition.x - movementAmount, planetSpeed).SetAs(tweenParams);
        }
    }
}
