/*
 * Boss node visual. When corruptedOracle is set, it also switches a slot sprite, the slot size, a
 * glow object and the flame scale between a visited and a not-visited look. Awake records the
 * not-visited values from the scene so they can be restored later. SetVisitedHighlight applies
 * these changes before passing on to BattleNodeView.
 */
using UnityEngine;

using UnityEngine.UI;

using NaughtyAttributes;



namespace Astrea

{

    public class BossNodeView : BattleNodeView

    {

        [SerializeField] private bool corruptedOracle = false;



        [SerializeField, ShowIf(nameof(corruptedOracle))] GameObject glowGameObject;

        [SerializeField, ShowIf(nameof(corruptedOracle))] private Image slotImage;

        [SerializeField, ShowIf(nameof(corruptedOracle))] private Sprite nodeVisitedSlotSprite;

        [SerializeField, ShowIf(nameof(corruptedOracle))] private float nodeVisitedSlotSize;



        [SerializeField, ShowIf(nameof(corruptedOracle))] private float nodeVisitedScale;



        private Sprite nodeNotVisitedSprite;

        private float nodeNotVisitedSlotSize;



        private float nodeNotVisitedScale;



        void Awake()

        {

            // Captures the starting look; with corruptedOracle off these fields keep their
            // defaults and SetVisitedHighlight never reads them.
            if (corruptedOracle)

            {

                nodeNotVisitedSprite = slotImage.sprite;

                nodeNotVisitedSlotSize = slotImage.rectTransform.sizeDelta.x;



                nodeNotVisitedScale = corruptionFlames.transform.localScale.x;

            }

        }



        public override void SetData(NodeViewData data)

        {

            base.SetData(data);

        }



        public override void SetVisitedHighlight(bool isHighlighted)

        {

            if (corruptedOracle)

            {

                glowGameObject.SetActive(!isHighlighted);

                slotImage.sprite = isHighlighted ? nodeVisitedSlotSprite : nodeNotVisitedSprite;

                // Only the x of sizeDelta was stored, so the slot comes back as a square: a 120x80
                // starting slot is restored as 120x120.
                slotImage.rectTransform.sizeDelta = Vector2.one * (isHighlighted ? nodeVisitedSlotSize : nodeNotVisitedSlotSize);

                corruptionFlames.transform.localScale = Vector3.one * (isHighlighted ? nodeVisitedScale : nodeNotVisitedScale);

            }



            base.SetVisitedHighlight(isHighlighted);

        }

    }

}
