/*
 * Works out which game language is in effect and answers language-dependent text questions.
 * LanguageIndex holds either the player's saved choice, restored by LoadLanguage, or AUTO_INDEX.
 * CurrentLanguageIndex resolves AUTO_INDEX through the operating system culture and then falls
 * back to English if the chosen language is switched off in languageActive. The predicates and
 * string extension methods all read CurrentLanguageIndex on every call, so a change to
 * LanguageIndex or to the culture takes effect at once, with no caching.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Astrea
{
    public static class LanguagesIndexes
    {
        /// <summary>
        /// Any value at or below this one means "follow the system culture" (see the &lt;= test in
        /// CurrentLanguageIndex).
        /// </summary>
        public const int AUTO_INDEX = -1;
        /// <summary>
        /// These indices are the values read back through SaveSystem.LoadLanguage into
        /// LanguageIndex and compared by every predicate below.
        /// </summary>
        public const int ENGLISH_INDEX = 0;
        public const int PT_BR_INDEX = 1;
        public const int CHINESE_SIMPLIFIED_INDEX = 2;
        public const int CHINESE_TRADITIONAL_INDEX = 3;
        public const int FRENCH_INDEX = 4;
        public const int GERMAN_INDEX = 5;
        public const int JAPANESE_INDEX = 6;
        public const int KOREAN_INDEX = 7;
        public const int RUSSIAN_INDEX = 8;
        public const int SPANISH_INDEX = 9;
        
        /// <summary>
        /// English has no entry, and GetLanguageActive treats a missing key as active, so English
        /// is always available as the fallback. Setting any entry here to false redirects that
        /// language to English.
        /// </summary>
        private static Dictionary<int, bool> languageActive = new Dictionary<int, bool>
        {
            { PT_BR_INDEX, true},
            { CHINESE_SIMPLIFIED_INDEX, true},
            { CHINESE_TRADITIONAL_INDEX, true},
            { FRENCH_INDEX, true},
            { GERMAN_INDEX, true},
            { JAPANESE_INDEX, true},
            { KOREAN_INDEX, true},
            { RUSSIAN_INDEX, true},
            { SPANISH_INDEX, true},
        };
        /// <summary>
        /// Public and mutable; LoadLanguage overwrites it, and it may hold AUTO_INDEX rather than a
        /// concrete language.
        /// </summary>
        public static int LanguageIndex = AUTO_INDEX;

        /// <summary>
        /// Resolved on every read. For example, LanguageIndex -1 with culture fr-FR gives
        /// GetSystemLanguage 4 (French), which is active, so 4 is returned.
        /// </summary>
        public static int CurrentLanguageIndex
        {
            get
            {
                int language = LanguageIndex;

                if (language <= AUTO_INDEX)
                {
                    language = GetSystemLanguage();
                }

                // This fallback also applies to an explicit saved choice, not only to the
                // auto-detected language.
                if (!GetLanguageActive(language))
                {
                    language = ENGLISH_INDEX;
                }

                return language;
            }
        }

        /// <summary>
        /// Matches on CultureInfo.CurrentCulture.ThreeLetterISOLanguageName; any language not
        /// listed here, such as Italian, resolves to English.
        /// </summary>
        private static int GetSystemLanguage()
        {
            var currentCulture = CultureInfo.CurrentCulture;
            if (currentCulture.ThreeLetterISOLanguageName == "por")
            {
                // Only Brazilian Portuguese has a translation; pt-PT and other Portuguese cultures
                // go to English.
                if (currentCulture.Name == "pt-BR")
                {
                    return PT_BR_INDEX;
                }

                return ENGLISH_INDEX;
            }

            if (currentCulture.ThreeLetterISOLanguageName == "eng")
            {
                return ENGLISH_INDEX;
            }

            if (currentCulture.ThreeLetterISOLanguageName == "fra")
            {
                return FRENCH_INDEX;
            }
            if (currentCulture.ThreeLetterISOLanguageName == "deu")
            {
                return GERMAN_INDEX;
            }

            if (currentCulture.ThreeLetterISOLanguageName == "spa")
            {
                return SPANISH_INDEX;
            }

            if (currentCulture.ThreeLetterISOLanguageName == "jpn")
            {
                return JAPANESE_INDEX;
            }

            if (currentCulture.ThreeLetterISOLanguageName == "rus")
            {
                return RUSSIAN_INDEX;
            }

            if (currentCulture.ThreeLetterISOLanguageName == "kor")
            {
                return KOREAN_INDEX;
            }

            if (currentCulture.ThreeLetterISOLanguageName == "zho")
            {
                // Simplified is recognised by these culture names or any zh-Hans prefix; every
                // other Chinese culture, such as zh-TW or zh-HK, returns the traditional index.
                if (currentCulture.Name == "zh-CHS" || currentCulture.Name == "zh-CN" ||
                    currentCulture.Name == "zh-SG" || currentCulture.Name.StartsWith("zh-Hans"))
                {
                    return CHINESE_SIMPLIFIED_INDEX;
                }

                return CHINESE_TRADITIONAL_INDEX;
            }

            return ENGLISH_INDEX;
        }

        /// <summary>
        /// If no language key is saved, the index is reset to AUTO_INDEX so the system culture
        /// decides.
        /// </summary>
        public static void LoadLanguage(SaveSystem saveSystem)
        {
            if (saveSystem.HasLanguageSaveKey())
            {
                LanguageIndex = saveSystem.LoadLanguage();
            }
            else
            {
                LanguageIndex = AUTO_INDEX;
            }
        }

        /// <summary>
        /// Returns false only for an index that is present and explicitly marked false; unknown
        /// indices such as 42 count as active.
        /// </summary>
        public static bool GetLanguageActive(int languageIndex)
        {
            if (languageActive.ContainsKey(languageIndex) && !languageActive[languageIndex])
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tests the same four languages as IsLanguageWithoutSpacing and IsCurrentLanguageKanji.
        /// </summary>
        public static bool IsIgnoreLineBreakOnEffectFeedback()
        {
            return CurrentLanguageIndex is CHINESE_SIMPLIFIED_INDEX or CHINESE_TRADITIONAL_INDEX or JAPANESE_INDEX or KOREAN_INDEX;
        }

        public static bool IsCurrentLanguageSimplifiedChinese()
        {
            return CurrentLanguageIndex == CHINESE_SIMPLIFIED_INDEX;
        }

        public static bool IsCurrentLanguageTraditionalChinese()
        {
            return CurrentLanguageIndex == CHINESE_TRADITIONAL_INDEX;
        }

        public static bool IsCurrentLanguageKorean()
        {
            return CurrentLanguageIndex == KOREAN_INDEX;
        }

        public static bool IsCurrentLanguageJapanese()
        {
            return CurrentLanguageIndex == JAPANESE_INDEX;
        }

        public static bool IsCurrentLanguageRussian()
        {
            return CurrentLanguageIndex == RUSSIAN_INDEX;
        }

        public static bool IsCurrentLanguageFrench()
        {
            return CurrentLanguageIndex == FRENCH_INDEX;
        }

        public static bool IsCurrentLanguageGerman()
        {
            return CurrentLanguageIndex == GERMAN_INDEX;
        }

        public static bool IsCurrentLanguageSpanish()
        {
            return CurrentLanguageIndex == SPANISH_INDEX;
        }

        public static bool IsCurrentLanguageEnglish()
        {
            return CurrentLanguageIndex == ENGLISH_INDEX;
        }

        public static bool IsCurrentLanguagePortuguese()
        {
            return CurrentLanguageIndex == PT_BR_INDEX;
        }

        /// <summary>
        /// Only Brazilian Portuguese and Spanish are counted here; French is not.
        /// </summary>
        public static bool IsCurrentLanguageLatinLanguage()
        {
            return CurrentLanguageIndex is PT_BR_INDEX or SPANISH_INDEX;
        }

        /// <summary>
        /// Same as IsLanguageWithoutSpacing but without Korean.
        /// </summary>
        public static bool IsIgnoreSpacingOnSomeUI()
        {
            return CurrentLanguageIndex is CHINESE_SIMPLIFIED_INDEX or CHINESE_TRADITIONAL_INDEX or JAPANESE_INDEX;
        }

        public static bool IsLanguageWithoutSpacing()
        {
            return CurrentLanguageIndex is CHINESE_SIMPLIFIED_INDEX or CHINESE_TRADITIONAL_INDEX or JAPANESE_INDEX or KOREAN_INDEX;
        }
        
        public static bool IsLanguageWithSpaceBeforePercentage()
        {
            return CurrentLanguageIndex is FRENCH_INDEX or SPANISH_INDEX;
        }

        public static bool IsCurrentLanguageKanji()
        {
            return CurrentLanguageIndex is CHINESE_SIMPLIFIED_INDEX or CHINESE_TRADITIONAL_INDEX or JAPANESE_INDEX or KOREAN_INDEX;
        }

        /// <summary>
        /// Checks the final character against ASCII and CJK comma and full-stop marks, whatever the
        /// current language. An empty string makes Enumerable.Last throw InvalidOperationException.
        /// </summary>
        public static string RemoveLastIfDotOrComma(this string text)
        {
            if (text.Last() is ',' or '.' or '、' or '。' or '，')
            {
                return text.RemoveLast();
            }

            return text;
        }

        /// <summary>
        /// Drops the final character whatever it is, unless the language is Japanese, Korean or
        /// Traditional Chinese; Simplified Chinese text is still trimmed.
        /// </summary>
        public static string RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(this string text)
        {
            if (!IsCurrentLanguageJapanese() && !IsCurrentLanguageKorean() && !IsCurrentLanguageTraditionalChinese())
            {
                return text.RemoveLast();
            }

            return text;
        }

        /// <summary>
        /// Punctuation-only trimming, with the same three-language exemption as the method above.
        /// </summary>
        public static string RemoveLastIfDotOrCommaAndIfNotJapaneseNorKoreanNorTraditionalChinese(this string text)
        {
            if (!IsCurrentLanguageJapanese() && !IsCurrentLanguageKorean() && !IsCurrentLanguageTraditionalChinese())
            {
                return RemoveLastIfDotOrComma(text);
            }

            return text;
        }

        /// <summary>
        /// Unlike the three-language variant, Traditional Chinese text is trimmed here.
        /// </summary>
        public static string RemoveLastIfNotJapaneseNorKorean(this string text)
        {
            if (!IsCurrentLanguageJapanese() && !IsCurrentLanguageKorean())
            {
                return text.RemoveLast();
            }

            return text;
        }

        /// <summary>
        /// Japanese and Traditional Chinese receive an ideographic full stop, Korean an ASCII
        /// period, and every other language gets the text unchanged.
        /// </summary>
        public static string AddDotIfJapaneseOrKoreanOrTraditionalChinese(this string text)
        {
            if (IsCurrentLanguageJapanese())
            {
                return $"{text}。";
            }

            if (IsCurrentLanguageTraditionalChinese())
            {
                return $"{text}。";
            }

            if (IsCurrentLanguageKorean())
            {
                return $"{text}.";
            }

            return text;
        }
    }
}
