/*
 * One icon-and-count badge in the tier strip; Initialize sets the tier icon once, and Populate
 * shows the count or hides the badge when the count is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Astrea
{
    public class DiceTierAmountInstance : MonoBehaviour
    {
        [SerializeField] private Image diceTierImage;
        [SerializeField] private TextMeshProUGUI diceTierAmountText;

        public void Initialize(DiceTier diceTier)
        {
            diceTierImage.sprite = diceTier.TierIcon;
        }

        public void Populate(int diceTierAmount)
        {
            // Only zero hides the badge; any other value, including a negative one, is shown as
            // text.
            if (diceTierAmount == 0)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            diceTierAmountText.SetText(diceTierAmount.ToString());
        }
    }
}
