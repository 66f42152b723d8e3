/*
 * Fills in and plays a floating feedback label for an omen or a status effect at a unit position,
 * using the icon, shadow and text fields inherited from FeedbackInstance. Each Play method first
 * runs a setup step that sets the sprite, a localized name broken over lines and the text box
 * height. It then adds any amount prefix or wear-off line to the text, and only after that calls
 * PlayFeedback.
 */
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class OmenEffectFeedback : FeedbackInstance
    {
        [Header("Effect")]
        [SerializeField] private string removingEffectID = "WearOff";

        public void PlayOmenFeedback(OmenData omenData, Vector3 unitPosition)
        {
            SetupOmenFeedback(omenData);
            PlayFeedback(unitPosition);
        }

        private void SetupOmenFeedback(OmenData omenData)
        {
            iconImage.sprite = omenData.OmenSprite;
            shadowImage.sprite = omenData.OmenSprite;
            string localizedText = omenData.GetOmenName();

            valueText.SetText(GetResourceNameWithLineBreakForFeedback(localizedText));
            AdjustTextSize(localizedText, false);

            // Omen labels are black, while effect labels take the effect's colour.
            valueText.color = Color.black;
        }

        public void PlayEffectFeedback(Effect effect, int amount, Vector3 unitPosition)
        {
            SetupEffectFeedback(effect, false);
            // An amount of zero or less shows the name alone, and amounts at or above
            // EffectsValues.INFINITY show the infinity sign. With 3, the label reads "3 " followed
            // by the name, ahead of any line break the name already has.
            if (amount > 0)
            {
                string amountText = "";
                if(amount >=  EffectsValues.INFINITY)
                {
                    amountText = "∞";
                }
                else
                {
                    amountText = amount.ToString();
                }
                valueText.SetText(valueText.text.Insert(0, $"{amountText}" + " "));
            }

            PlayFeedback(unitPosition);
        }

        public void PlayRemoveEffectFeedback(Effect effect, Vector3 unitPosition)
        {
            SetupEffectFeedback(effect, true);
            // AdjustTextSize adds 40 units of height for the wear-off flag, which leaves room for
            // this extra line.
            valueText.SetText(valueText.text + "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(removingEffectID));

            PlayFeedback(unitPosition);
        }

        public void PlayIncreaseDecreaseEffectFeedback(Effect effect, Vector3 unitPosition, int amount)
        {
            SetupEffectFeedback(effect, false);
            if (amount >= EffectsValues.INFINITY)
            {
                valueText.SetText(valueText.text.Insert(0, "∞" + " "));
            }
            else
            {
                // Negative values keep the minus sign from ToString and zero gets no sign, so -2
                // becomes "-2 " and 4 becomes "+4 " before the name.
                string symbol = amount > 0 ? "+" : "";
                valueText.SetText(valueText.text.Insert(0, $"{symbol}{amount.ToString()}" + " "));
            }

            PlayFeedback(unitPosition);
        }

        private void SetupEffectFeedback(Effect effect, bool wearOff)
        {
            iconImage.sprite = effect.EffectSprite;
            shadowImage.sprite = effect.EffectSprite;
            string localizedText = effect.GetEffectName();
            
            valueText.SetText(GetResourceNameWithLineBreakForFeedback(localizedText));
            AdjustTextSize(localizedText, wearOff);

            // EnableColorReference chooses between the shared colour reference and the colour set
            // on the effect.
            valueText.color = effect.EnableColorReference ? effect.EffectColorReference.Value : effect.EffectColor;
        }

        private string GetResourceNameWithLineBreakForFeedback(string resourceName)
        {
            string text = "";
            // Languages flagged here keep the name unbroken, and AdjustTextSize skips resizing for
            // the same flag.
            if (LanguagesIndexes.IsIgnoreLineBreakOnEffectFeedback())
            {
                text = resourceName;
            }
            else
            {
                // Kept word pairs are joined with the localization manager's space string rather
                // than a literal space.
                string space = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace();

                string[] splittedText = resourceName.Split(' ');
                if (splittedText.Length == 4)
                {
                    // Four words become two lines of two, so "A B C D" gives "A B\nC D" (shown
                    // here with a plain space).
                    text = text + splittedText.First() + space + splittedText[1] + "\n";
                    text = text + splittedText[2] + space + splittedText.Last();
                }
                else if (splittedText.Length == 3)
                {
                    // On ties the first word with the fewest letters wins, because the test is
                    // strictly less than.
                    int lowestLetterWordIndex = -1;
                    int lowestLetterWord = 10000;
                    for (int i = 0; i < splittedText.Length; i++)
                    {
                        if (splittedText[i].Length < lowestLetterWord)
                        {
                            lowestLetterWord = splittedText[i].Length;
                            lowestLetterWordIndex = i;
                        }
                    }

                    // When the shortest word is last, the first word gets its own line and the
                    // other two share the second, so "Storm Strike Up" gives "Storm\nStrike Up".
                    if (lowestLetterWordIndex == splittedText.Length - 1)
                    {
                        for (int i = 0; i < splittedText.Length; i++)
                        {
                            if (i == splittedText.Length - 1)
                            {
                                text = text + splittedText[i];
                            }
                            else if (i == splittedText.Length - 2)
                            {
                                text = text + splittedText[i] + space;
                            }
                            else
                            {
                                text = text + splittedText[i] + "\n";
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the shortest word is paired with the shortest other word of at
                        // least three letters, keeping their order. "Mark of Frost" gives "Mark
                        // of\nFrost", while "Frost of Ice" pairs "of" with "Ice" and gives "Frost
                        // \nof Ice".
                        int secondWordIndex = -1;
                        int lowestLetterSecondWord = 1000;
                        for (int i = 0; i < splittedText.Length; i++)
                        {
                            if (i != lowestLetterWordIndex && splittedText[i].Length >= 3 && splittedText[i].Length < lowestLetterSecondWord)
                            {
                                lowestLetterSecondWord = splittedText[i].Length;
                                secondWordIndex = i;
                            }
                        }

                        for (int i = 0; i < splittedText.Length; i++)
                        {
                            if (i == secondWordIndex)
                            {
                                if (i < lowestLetterWordIndex)
                                {
                                    text = text + splittedText[i] + space + splittedText[lowestLetterWordIndex] + "\n";
                                }
                                else
                                {
                                    text = text + " " + "\n" + splittedText[lowestLetterWordIndex] + space + splittedText[i];
                                }
                            }
                            else if (i != lowestLetterWordIndex)
                            {
                                text = text + splittedText[i];
                            }
                        }
                    }
                }
                else if (splittedText.Length == 2)
                {
                    // If either word has two letters or fewer, the pair stays on one line;
                    // otherwise each word gets its own line.
                    if (splittedText.First().Length <= 2 || splittedText.Last().Length <= 2)
                    {
                        text = resourceName;
                    }
                    else
                    {
                        text = resourceName.Replace(" ", "\n");
                    }
                }
                else
                {
                    // One word, or five or more, is returned unchanged.
                    text = resourceName;
                }
            }
            return text;
        }

        private void AdjustTextSize(string resourceName, bool wearOff)
        {
            if (LanguagesIndexes.IsIgnoreLineBreakOnEffectFeedback())
            {
                return;
            }

            string[] splittedText = resourceName.Split(' ');

            float valueSize = 0;
            // Height depends on word count and length: two or more words give 80, a single word of
            // nine letters or more gives 40, and a shorter word gives 60. The wear-off flag adds
            // 40, so a wear-off label for a six-letter name is 100 high. Only the height changes;
            // the width stays as it was.
            if (splittedText.Length >= 2)
            {
                valueSize = 80;
            }
            else
            {
                if (resourceName.Length >= 9)
                {
                    valueSize = 40;
                }
                else
                {
                    valueSize = 60;
                }
            }

            if (wearOff)
            {
                valueSize += 40;
            }

            RectTransform rectTransform = valueText.rectTransform;
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, valueSize);
        }
    }
}
