// Stand-in for DOTween Pro's DOTweenAnimation (DG.Tweening): an inspector-made tween, here a timed tween of `duration` seconds with its GameObject as target.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        Tween tween;

        Tween GetTween()
        {
            if (tween == null || !tween.active)
            {
                tween = DOTween.Sequence().AppendInterval(duration).SetAutoKill(false);
                tween.target = gameObject;
                tween.playing = false;
            }
            return tween;
        }

        public void DOPlay() => GetTween().Play();
        public void DOPlayForward() => GetTween().Play();
        public void DOPause() => GetTween().Pause();
        public void DORewind() => GetTween().Rewind();
        public void DORestart() => GetTween().Restart();
    }
}
