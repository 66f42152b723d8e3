/*
 * Drives the title menu cursor, which travels along a ring via RingOrbitUI toward the hovered menu
 * item. Hover events set a highlight flag and move the cursor. The ring's move-stop callback,
 * registered in Start, then applies the highlighted or default look: sprite, scale tween, item
 * highlight and the rotation animation. Turning the highlight off applies the default look at
 * once, without waiting for movement. Components are fetched lazily and cached.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GalreNia
{
    [RequireComponent(typeof(RingOrbitUI))]
    public class TitleMenuCursor : MonoBehaviour
    {
        [Tooltip("Sprite when cursor is travelling.")]
        [SerializeField] private Sprite defaultSprite;
        [Tooltip("Sprite when cursor points to an item.")]
        [SerializeField] private Sprite highlightSprite;

        [Header("Tweening")]
        [SerializeField] private Vector3 tweenScale = new Vector3(1.3f, 1.3f, 1);
        [SerializeField] private float tweenDuration = 0.25f;

        /// <summary>
        /// Index into menuItems; HighlightItemUnderCursor reads it without a bounds check, so it
        /// must stay within the list.
        /// </summary>
        [Tooltip("Currently selected item (hover).")]
        [SerializeField] private int itemCursor;

        [SerializeField] private System.Collections.Generic.List<TitleMenuItem> menuItems;

        /// <summary>
        /// Read by UpdateSprite to choose between the highlighted and default look.
        /// </summary>
        private bool isHighlight = false;
        public bool itemsVisible = false;

        // Cached.
        private RingOrbitUI ringOrbitUI = null;
        private Image image = null;
        private RectTransform rectTransform = null;
        private DOTweenAnimation rotateTween = null;

        private RingOrbitUI GetRingOrbitUI()
        {
            if (ringOrbitUI == null)
                ringOrbitUI = GetComponent<RingOrbitUI>();

            return ringOrbitUI;
        }
        private Image GetImage()
        {
            if (image == null)
                image = GetComponent<Image>();

            return image;
        }
        private RectTransform GetRectTransform()
        {
            if (rectTransform == null)
                rectTransform = GetComponent<RectTransform>();

            return rectTransform;
        }
        private DOTweenAnimation GetRotateTween()
        {
            if (rotateTween == null)
                rotateTween = GetComponent<DOTweenAnimation>();

            return rotateTween;
        }

        public void SetItemLabelsVisible(bool isVisible)
        {
            itemsVisible = true;

            for (int i = 0; i < menuItems.Count; i++)
            {
                menuItems[i].SetLabelVisible(isVisible);
            }
        }

        private void SetItemCursor(int itemIndex)
        {
            // Out-of-range indices are ignored, leaving both the cursor and its target unchanged.
            if (itemIndex >= 0 && itemIndex < menuItems.Count)
            {
                itemCursor = itemIndex;
                GetRingOrbitUI().SetTargetPosition(menuItems[itemCursor].transform.position);
            }
        }

        private void Start()
        {
            GetRingOrbitUI().SetOnMoveStopCallback(()=>UpdateSprite());

            for (int i = 0; i < menuItems.Count; i++)
            {
                // Each item is moved to the position RingOrbitUI.SnapPosition returns for it,
                // before any hover sets a target.
                menuItems[i].transform.position = (Vector3)GetRingOrbitUI().SnapPosition(menuItems[i].transform.position);
            }
        }


        // UI \\

        private void UpdateSprite()
        {
            // Highlighted look: highlight sprite, enlarged scale, the item at itemCursor lit and
            // rotation playing; the other branch reverses each of these.
            if (isHighlight)
            {
                GetImage().sprite = highlightSprite;
                TweenScale(tweenScale);
                HighlightItemUnderCursor();
                GetRotateTween().DOPlay();
            }
            else
            {
                GetImage().sprite = defaultSprite;
                TweenScale(Vector3.one);
                ClearItemHighlights();
                GetRotateTween().DOPause();
            }
        }

        public void ClearItemHighlights()
        {
            for (int i = 0; i < menuItems.Count; i++)
            {
                menuItems[i].SetHighlight(false);
            }
        }

        public void HighlightItemUnderCursor()
        {
            menuItems[itemCursor].SetHighlight(true);
        }

        private void TweenScale(Vector3 scale)
        {
            DOTween.To
            (() => GetRectTransform().localScale,
            value => GetRectTransform().localScale = value,
            scale, tweenDuration).SetAs(new TweenParams().SetLoops(1).SetEase(Ease.OutQuad));
        }


        // EVENTS \\

        public void OnItemHover(TitleMenuItem item)
        {
            for (int i = 0; i < menuItems.Count; i++)
            {
                if(menuItems[i] == item)
                {
                    SetHighlight(true);


                    // When the cursor is already at this item and not moving, no move-stop
                    // callback would come, so the look is applied now; otherwise the cursor moves
                    // and the callback applies the look when it stops.
                    if (itemCursor == i && !GetRingOrbitUI().IsMoving())
                    {
                        UpdateSprite();
                    }
                    else
                    {
                        SetItemCursor(i);
                    }
                }
            }
        }

        public void SetHighlight(bool isHighlight)
        {
            this.isHighlight = isHighlight;

            // Setting true only records the flag; the look then changes when the cursor stops or
            // in OnItemHover.
            if (isHighlight == false)
                UpdateSprite();
        }
    }
}
