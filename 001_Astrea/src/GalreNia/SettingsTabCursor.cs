using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// The cursor over the tabs of the settings, statistics and compendium menus: it moves to the
    /// current tab and highlights it.
    /// </summary>
    public class SettingsTabCursor : MonoBehaviour
    {
        [SerializeField] private List<SettingsTabItem> tabItems = new List<SettingsTabItem>();
        [SerializeField] private float tweenDuration = 0.25f;

        [Tooltip("Currently selected tab.")]
        [SerializeField] private int itemCursor;

        public int GetItemCursor()
        {
            return itemCursor;
        }

        /// <summary>
        /// Out-of-range indexes are ignored.
        /// </summary>
        public void SetItemCursor(int itemIndex)
        {
            if (itemIndex < 0 || itemIndex >= tabItems.Count)
            {
                return;
            }

            itemCursor = itemIndex;

            for (int i = 0; i < tabItems.Count; i++)
            {
                tabItems[i].SetHighlight(i == itemCursor);
            }

            Vector3 tabPosition = tabItems[itemCursor].transform.position;
            transform.DOMoveX(tabPosition.x, tweenDuration).SetUpdate(true);
        }
    }
}
