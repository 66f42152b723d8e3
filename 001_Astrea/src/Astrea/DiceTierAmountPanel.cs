/*
 * Fills the tier count badges from a tier-name-to-count map and resizes their holder to fit the
 * visible badges. The diceTiers and diceTierAmountInstances arrays are paired by index, so the
 * instances array must be at least as long.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class DiceTierAmountPanel : MonoBehaviour
    {
        [SerializeField] private RectTransform poolDiceTierAmountHolderRectTransform;
        [SerializeField] private float startingWidthOneDiceTierAmount = 110f;
        [SerializeField] private float widthPerDiceTierAmountInstance = 87.5f;
        [SerializeField] private DiceTier[] diceTiers;
        [SerializeField] private DiceTierAmountInstance[] diceTierAmountInstances;

        private void Start()
        {
            for (int i = 0; i < diceTiers.Length; i++)
            {
                diceTierAmountInstances[i].Initialize(diceTiers[i]);
            }
        }

        public void Populate(Dictionary<string, int> diceDictionary)
        {
            int visibleAmount = 0;
            for (int i = 0; i < diceTiers.Length; i++)
            {
                // Every tier name must be a key in the map, or the lookup throws.
                int diceDictionaryAmount = diceDictionary[diceTiers[i].name];

                if (diceDictionaryAmount > 0)
                {
                    visibleAmount++;
                }
                diceTierAmountInstances[i].Populate(diceDictionaryAmount);
            }

            // Width grows with visible badges up to three. Example: 1 gives 110, 2 gives 197.5, 3
            // or more give 285, and 0 gives 110 - 87.5 = 22.5.
            if (visibleAmount <= 2)
            {
                poolDiceTierAmountHolderRectTransform.SetSizeDeltaX(startingWidthOneDiceTierAmount + (widthPerDiceTierAmountInstance * (visibleAmount - 1)));
            }
            else
            {
                poolDiceTierAmountHolderRectTransform.SetSizeDeltaX(startingWidthOneDiceTierAmount + (widthPerDiceTierAmountInstance * 2));
            }

            // Forces layout to apply the new width this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(poolDiceTierAmountHolderRectTransform);
        }
    }
}
