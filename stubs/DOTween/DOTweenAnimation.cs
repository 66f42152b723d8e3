// Stand-in for DOTween Pro's DOTweenAnimation (DG.Tweening): an inspector-made tween, here a timed tween of `duration` seconds with its GameObject as target; it plays from Start when the scene ticks autoPlay and raises its onComplete event when it ends.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        public bool autoPlay;
        public UnityEvent onComplete = new UnityEvent();
        Tween tween;

        Tween GetTween()
        {
            if (tween == null || !tween.active)
            {
                tween = DOTween.Sequence().AppendInterval(duration).SetAutoKill(false);
                tween.target = gameObject;
                tween.playing = false;
                tween.onComplete = onComplete.Invoke;
            }
            return tween;
        }

        void Start()
        {
            if (autoPlay) DOPlay();
        }

        public void DOPlay() => GetTween().Play();
        public void DOPlayForward() => GetTween().Play();
        public void DOPause() => GetTween().Pause();
        public void DORewind() => GetTween().Rewind();
        public void DORestart() => GetTween().Restart();
    }
}
