/*
 * Battle node visual that keeps a slash graphic rocking between two angles and swaps the flame
 * sprite when the node is visited. The slash tween starts at a random point in its cycle. Being
 * visited hides the slash and shows the purify sprite, on top of what IconNodeView and
 * BaseNodeView already do.
 */
using UnityEngine;

using DG.Tweening;

using UnityEngine.UI;



namespace Astrea

{

    public class BattleNodeView : IconNodeView

    {

        [Header("Battle Node View")]

        [SerializeField] private Ease slashCutEasing = Ease.InOutQuad;

        [SerializeField] private int slashCutAngleMin = -47;

        [SerializeField] private int slashCutAngleMax = -15;

        [SerializeField] private int slashCutDuration = 8;

        [SerializeField] private Sprite purifySprite;

        [SerializeField] private Sprite corruptionSprite;

        [SerializeField] protected Image corruptionFlames;

        [SerializeField] RectTransform slashCut;



        Quaternion SLASHCUT_ANGLE_MIN => Quaternion.Euler(0, 0, slashCutAngleMin);

        Quaternion SLASHCUT_ANGLE_MAX => Quaternion.Euler(0, 0, slashCutAngleMax);



        protected override void Start()

        {

            base.Start();



            AnimateSlashCut();

        }



        public override void SetData(NodeViewData data)

        {

            base.SetData(data);

        }



        private void AnimateSlashCut()

        {

            // Killing earlier tweens first keeps a second call from stacking two rotations on the
            // same transform.
            slashCut.DOKill();

            slashCut.localRotation = SLASHCUT_ANGLE_MIN;



            // Rotates from slashCutAngleMin to slashCutAngleMax over slashCutDuration seconds and
            // back again, looping forever (-1 loops, yoyo).
            var tween = slashCut.DOLocalRotateQuaternion(SLASHCUT_ANGLE_MAX, slashCutDuration)

                .SetAs(new TweenParams().SetLoops(-1, LoopType.Yoyo).SetEase(slashCutEasing));



            // A random start time in [0, slashCutDuration] gives each node its own phase, for
            // example 3.2 of 8 seconds in, so the slashes don't all swing together.
            var randomPoint = Random.Range(0, (float)slashCutDuration);

            tween.Goto(randomPoint, false);

            tween.Play();

        }



        public override void SetVisitedHighlight(bool isHighlighted)

        {

            base.SetVisitedHighlight(isHighlighted);

            slashCut.gameObject.SetActive(!isHighlighted);

            corruptionFlames.sprite = isHighlighted ? purifySprite : corruptionSprite;

        }

    }

}
