/*
 * Holds the three font assets that LanguagesDropdown fetches with GetComponent from its own object
 * and applies to the Simplified Chinese, Traditional Chinese and Japanese items, and to the
 * auto-detect item when one of those languages is current.
 */
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class LanguagesDropdownFontAssets : MonoBehaviour
    {
        [SerializeField]
        TMP_FontAsset simplifiedChineseLanguageDropdownFontAsset;
        public TMP_FontAsset SimplifiedChineseLanguageDropdownFontAsset { get { return simplifiedChineseLanguageDropdownFontAsset; } }
        [SerializeField]
        TMP_FontAsset traditionalChineseLanguageDropdownFontAsset;
        public TMP_FontAsset TraditionalChineseLanguageDropdownFontAsset { get { return traditionalChineseLanguageDropdownFontAsset; } }
        [SerializeField]
        TMP_FontAsset japaneseLanguageDropdownFontAsset;
        public TMP_FontAsset JapaneseLanguageDropdownFontAsset { get { return japaneseLanguageDropdownFontAsset; } }
    }
}
