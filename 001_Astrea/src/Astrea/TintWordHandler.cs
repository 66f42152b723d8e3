/*
 * Wraps words in localized descriptions in bold colour rich-text tags, using one of three colours:
 * purify, corrupt or applied effect. The public entry points tint effect and tag names, a given
 * resource name, corruption words, or the purify and corruption vocabulary looked up by
 * localization key. All of them go through the private GetTintedDescription, which picks the words
 * to tint, and GetTintedDescriptionFinal, which does the replacing. The purifyCorrupt flag and the
 * current language decide how the description is split into tokens and how matches are found.
 */
using GalreNia.Variables;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TintWordHandler", menuName = "Data/Handlers/TintWordHandler", order = 0)]
    public class TintWordHandler : ScriptableObject
    {
        [Header("Colors")]
        [SerializeField] private ColorReference purifyEffectColorReference;
        [SerializeField] private ColorReference corruptEffectColorReference;
        [SerializeField] private ColorReference applyEffectColorReference;

        /// <summary>
        /// ToHtmlStringRGB gives six hex digits with no hash, for example FF0000 for pure red, and
        /// GetWordTintedFormat adds the hash.
        /// </summary>
        private string purifyColorHexaCode => ColorUtility.ToHtmlStringRGB(purifyEffectColorReference.Value);
        private string corruptColorHexaCode => ColorUtility.ToHtmlStringRGB(corruptEffectColorReference.Value);
        private string applyEffectHexaCode => ColorUtility.ToHtmlStringRGB(applyEffectColorReference.Value);

        private string GetTintedDescription(string description, string[] wordsToTint, string fullResourceName, string colorHexaCode, bool purifyCorrupt, bool tintWholeWordOnlyGerman = false)
        {
            // In spaced languages, outside purify and corrupt mode, multi-word names are tinted as
            // one phrase. Outside English, the lowercase phrase is used if the description
            // contains it, so "Mark of Frost" written in lowercase mid-sentence still matches.
            bool useFinalResult = LanguagesIndexes.IsLanguageWithoutSpacing() == false && purifyCorrupt == false && wordsToTint.Length >= 2;
            if (useFinalResult)
            {
                if(LanguagesIndexes.IsCurrentLanguageEnglish())
                {
                    return GetTintedDescriptionFinal(description, fullResourceName, colorHexaCode, purifyCorrupt);
                }

                if (description.Contains(fullResourceName.ToLower()))
                {
                    return GetTintedDescriptionFinal(description, fullResourceName.ToLower(), colorHexaCode, purifyCorrupt);
                }

                return GetTintedDescriptionFinal(description, fullResourceName, colorHexaCode, purifyCorrupt);
            }

            for (int i = 0; i < wordsToTint.Length; i++)
            {
                string wordToTint = wordsToTint[i];
                if (LanguagesIndexes.IsLanguageWithoutSpacing() == false)
                {
                    // Spaced languages split the description into tokens. The separators depend on
                    // punctuation in the word, so a word containing '-' or '.' is not split on
                    // that character and can still match a whole token.
                    string[] splittedWords = new string[] { };
                    if (purifyCorrupt == false)
                    {
                        if(wordToTint.Contains("-") && wordToTint.Contains("."))
                        {
                            splittedWords = description.Split(' ', '\u00A0', '\n', ')', '(', '!', '?');
                        }
                        else if (wordToTint.Contains("„") && wordToTint.Contains("."))
                        {
                            splittedWords = description.Split(' ', '\u00A0', '\n', ')', '(', '!', '?');
                        }
                        else if (wordToTint.Contains("“") && wordToTint.Contains("-"))
                        {
                            splittedWords = description.Split(' ', '\u00A0', '\n', ')', '(', '!', '?');
                        }
                        else if (wordToTint.Contains("“"))
                        {
                            splittedWords = description.Split(' ', '\u00A0', '\n', '.', '-', ')', '(', '!', '?');
                        }
                        else if(wordToTint.Contains("„"))
                        {
                            splittedWords = description.Split(' ', '\u00A0', '\n', '.', '-', ')', '(', '!', '?');
                        }
                        else if (wordToTint.Contains("-"))
                        {
                            splittedWords = description.Split(' ', '\u00A0', '\n', '.', ')', '(', '„', '!', '?');
                        }
                        else if (wordToTint.Contains("."))
                        {
                            splittedWords = description.Split(' ', '\u00A0', '\n', '-', ')', '(', '„', '!', '?');
                        }
                        else
                        {
                            splittedWords = description.Split(' ', '\u00A0', '\n', '.', '-', ')', '(', '„', '“', '!', '?', ':');
                        }
                    }
                    else
                    {
                        // In Portuguese, a purify or corrupt word containing a space is tinted as
                        // a whole and the method returns at once. The callers in this class pass a
                        // single word in this mode, so no later word is skipped.
                        if(LanguagesIndexes.IsCurrentLanguagePortuguese())
                        {
                            if (wordToTint.Contains(" "))
                            {
                                return GetTintedDescriptionFinal(description, wordToTint, colorHexaCode, purifyCorrupt);
                            }
                            splittedWords = description.Split(' ', '\u00A0', '\n', '.', ')', '(', '„', '“', '…', '!', '?');
                        }
                        else
                        {
                            splittedWords = description.Split(' ', '\u00A0', '\n', '.', '-', ')', '(', '„', '“', '…', '!', '?');
                        }
                    }

                    List<string> multiWordsToTintResult = new List<string>();
                    for (int j = 0; j < splittedWords.Length; j++)
                    {
                        if(purifyCorrupt)
                        {
                            // Prefixing the token with a space or '>' makes the test match only
                            // where the word starts the token or follows a '>' inside it, such as
                            // after an opening tag.
                            string wordAfterSpace = " " + splittedWords[j];
                            string wordAfterTag = ">" + splittedWords[j];
                            if (wordAfterSpace.Contains(" " + wordToTint) || wordAfterSpace.Contains(" " + wordToTint.ToLower()) ||
                                wordAfterTag.Contains(">" + wordToTint) || wordAfterTag.Contains(">" + wordToTint.ToLower())
                                )
                            {
                                // Commas and any applied-effect tags already around the token are
                                // removed, so the bare text is what gets tinted.
                                string splittedWord = splittedWords[j].Replace(",", "");
                                splittedWord = splittedWord.Replace("<b>" + $"<color=#{applyEffectHexaCode}>", "");
                                splittedWord = splittedWord.Replace("</color></b>", "");
                                multiWordsToTintResult.Add(splittedWord);
                            }
                        }
                        else
                        {
                            // German tokens containing this markup fragment are skipped and left
                            // as they are.
                            if(LanguagesIndexes.IsCurrentLanguageGerman() && splittedWords[j].Contains("name=\"KarmicOrb\">Karmakugel"))
                            {
                                continue;
                            }
                            // Outside purify and corrupt mode, a token matches if it contains the
                            // word anywhere, in its given or lowercase form, so "Burn" also
                            // collects "Burning".
                            if (splittedWords[j].Contains(wordToTint) || splittedWords[j].Contains(wordToTint.ToLower()))
                            {
                                string splittedWord = splittedWords[j].Replace(",", "");
                                multiWordsToTintResult.Add(splittedWord);
                            }
                        }
                    }

                    // Matched tokens are tinted longest first, so when both "Burning" and "Burn"
                    // are collected, "Burning" is replaced before "Burn".
                    multiWordsToTintResult.Sort((x, y) => y.Length.CompareTo(x.Length));
                    for (int z = 0; z < multiWordsToTintResult.Count; z++)
                    {
                        description = GetTintedDescriptionFinal(description, multiWordsToTintResult[z], colorHexaCode, purifyCorrupt, tintWholeWordOnlyGerman);
                    }
                }
                else
                {
                    // Languages without spacing skip tokenizing and tint the word itself.
                    description = GetTintedDescriptionFinal(description, wordToTint, colorHexaCode, purifyCorrupt);
                }
            }

            return description;
        }

        /// <summary>
        /// Purify and corrupt mode, and most non-German text, use the regex replace; German
        /// whole-word mode uses word boundaries instead.
        /// </summary>
        private string GetTintedDescriptionFinal(string description, string finalWordToTint, string colorHexaCode, bool purifyCorrupt, bool tintWholeWordOnlyGerman = false)
        {
            if (purifyCorrupt)
            {
                if (LanguagesIndexes.IsLanguageWithoutSpacing() == false)
                {
                    return GetTintedDescriptionRegex(description, finalWordToTint, colorHexaCode);
                }
                else
                {
                    // In languages without spacing, if the word is already followed by a closing
                    // colour tag, the description is returned unchanged; otherwise every plain
                    // occurrence is wrapped.
                    if (description.Contains(finalWordToTint + "</color>"))
                    {
                        return description;
                    }
                    return description.Replace(finalWordToTint, GetWordTintedFormat(finalWordToTint, colorHexaCode));
                }
            }
            else
            {
                if (LanguagesIndexes.IsCurrentLanguageGerman() && tintWholeWordOnlyGerman)
                {
                    // German whole-word mode uses word boundaries with IgnoreCase, and the
                    // replacement takes the given word's casing, so "gift" in the text becomes a
                    // tinted "Gift" when "Gift" is passed.
                    string wordBoundaryPattern = $@"\b{Regex.Escape(finalWordToTint)}\b";
                    return Regex.Replace(description, wordBoundaryPattern, GetWordTintedFormat(finalWordToTint, colorHexaCode), RegexOptions.IgnoreCase);
                }
                else
                {
                    return GetTintedDescriptionRegex(description, finalWordToTint, colorHexaCode);
                }
            }
        }

        private string GetTintedDescriptionRegex(string description, string finalWordToTint, string colorHexaCode)
        {
            // Both groups can match an empty string, so in effect this replaces every
            // case-sensitive occurrence of the escaped word anywhere in the text.
            string pattern = @"(^|)" + Regex.Escape(finalWordToTint) + @"($|)";

            return Regex.Replace(description, pattern, GetWordTintedFormat(finalWordToTint, colorHexaCode));
        }

        /// <summary>
        /// With colour FF0000 and "Burn", this returns
        /// &lt;b&gt;&lt;color=#FF0000&gt;Burn&lt;/color&gt;&lt;/b&gt;.
        /// </summary>
        private string GetWordTintedFormat(string finalWordToTint, string colorHexaCode)
        {
            return "<b>" + $"<color=#{colorHexaCode}>" + finalWordToTint + "</color></b>";
        }

        public string GetTintedCorruptionColorDescription(string description, string wordToTint)
        {
            // Uses the corruption colour in purify and corrupt mode, with the word as its own full
            // name.
            return GetTintedDescription(description, new string[1] { wordToTint }, wordToTint, corruptColorHexaCode, true);
        }

        public string GetTintedDescriptionPurifyCorrupt(string description)
        {
            List<string> purifyResourceNames = new List<string>();
            purifyResourceNames.Add("PurificationVariation");
            // Russian adds a second purification variant. The keys are looked up and tinted in
            // list order, and each pass works on the previous pass's output.
            if (LanguagesIndexes.IsCurrentLanguageRussian())
            {
                purifyResourceNames.Add("PurificationVariationSecond");
            }

            description = TintSubstrings(purifyResourceNames, purifyColorHexaCode, description);

            List<string> corruptionResourceNames = new List<string>();
            corruptionResourceNames.Add("OverCorruption");
            corruptionResourceNames.Add("OverCorrupted");
            corruptionResourceNames.Add("OverCorrupt");
            if (LanguagesIndexes.IsCurrentLanguageRussian())
            {
                corruptionResourceNames.Add("OvercorruptionVariation");
            }
            corruptionResourceNames.Add("CorruptionVariation");
            // These five languages have a second corruption variant to tint as well.
            if (LanguagesIndexes.IsCurrentLanguagePortuguese() || LanguagesIndexes.IsCurrentLanguageRussian() ||
                LanguagesIndexes.IsCurrentLanguageFrench() || LanguagesIndexes.IsCurrentLanguageGerman() || LanguagesIndexes.IsCurrentLanguageSpanish())
            {
                corruptionResourceNames.Add("CorruptionVariationSecond");
            }

            description = TintSubstrings(corruptionResourceNames, corruptColorHexaCode, description);

            return description;
        }

        private string TintSubstrings(IEnumerable<string> localizationKeys, string colorHexaCode, string source)
        {
            foreach (string key in localizationKeys)
            {
                source = GetTintedDescriptionSubStrings(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(key), colorHexaCode, source);
            }
            return source;
        }

        private string GetTintedDescriptionSubStrings(string wordToTint, string colorHexaCode, string description)
        {
            // Skips the tint pass when neither the given nor the lowercase form appears.
            if (description.Contains(wordToTint) || description.Contains(wordToTint.ToLower()))
            {
                return GetTintedDescription(description, new string[1] { wordToTint }, wordToTint, colorHexaCode, true);
            }
            return description;
        }

        public string GetTintedDescriptionWithTags(string description, Effect[] effects, Tag[] tags, bool tintWholeWordOnlyGerman = false)
        {
            for (int i = 0; i < effects.Length; i++)
            {
                bool differentConjugationResult = false;
                // For Russian, each effect tries its alternative conjugations first, and if any is
                // found, the plain effect name is not tinted for that effect. These calls pass
                // false for the German whole-word flag.
                if (LanguagesIndexes.IsCurrentLanguageRussian())
                {
                    for (int j = 0; j < effects[i].EffectDifferentConjugationID.Length; j++)
                    {
                        string result = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(effects[i].EffectDifferentConjugationID[j]);
                        if (description.Contains(result) || description.Contains(result.ToLower()))
                        {
                            description = GetTintedDescription(description, result, false);
                            differentConjugationResult = true;
                        }
                    }
                }

                if (!differentConjugationResult)
                {
                    string wordToTint = effects[i].GetEffectName();
                    description = GetTintedDescription(description, wordToTint, tintWholeWordOnlyGerman);
                }
            }
            // Tags are handled after all effects, so they see the tags already added for effects.
            // A tag flagged DontTintDescription is skipped entirely; the others try their
            // conjugations in every language before falling back to the tag name.
            for (int i = 0; i < tags.Length; i++)
            {
                if (tags[i].DontTintDescription == false)
                {
                    bool differentConjugationResult = false;
                    for (int j = 0; j < tags[i].TagDifferentConjugationID.Length; j++)
                    {
                        string result = tags[i].GetTagDifferentConjugation(j);
                        if (description.Contains(result) || description.Contains(result.ToLower()))
                        {
                            description = GetTintedDescription(description, result, tintWholeWordOnlyGerman);
                            differentConjugationResult = true;
                        }
                    }

                    if (!differentConjugationResult)
                    {
                        string wordToTint = tags[i].GetTagName();
                        description = GetTintedDescription(description, wordToTint, tintWholeWordOnlyGerman);
                    }
                }
            }

            return description;
        }

        public string GetTintedDescription(string description, string resourceName, bool tintWholeWordOnlyGerman = false)
        {
            // Splitting on space and no-break space only sets the word count: "Mark of Frost" has
            // three and takes the whole-phrase path in spaced languages, while "Burn" has one and
            // is matched token by token.
            string[] splittedWords = resourceName.Split(' ', '\u00A0');

            return GetTintedDescription(description, splittedWords, resourceName, applyEffectHexaCode, false, tintWholeWordOnlyGerman);
        }
    }
}
