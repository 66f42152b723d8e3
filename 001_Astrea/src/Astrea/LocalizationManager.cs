/*
 * Serves battle text from one Unity Localization string table, looking up entries by fixed keys
 * and filling their placeholders with SmartFormat. One persistent instance survives scene loads.
 * Its Start coroutine subscribes to locale and table changes, waits for the table, then raises
 * OnLocalizedTableLoaded and sets LocalizationTableLoaded. The loaded table reaches
 * currentBattleTable through the TableChanged callback, and every table read goes through
 * GetLocalizedString, so until that callback has run, lookups return the failure message. Most
 * getters return one entry as stored; the formatted ones nest lookups, put the localized X in
 * place of unknown amounts and adjust the text for some languages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Localization.Tables;

namespace Astrea
{
    public class LocalizationManager : ReferenceSingleton<LocalizationManager>
    {
        // BATTLE
        private const string clickID = "Click";
        /// <summary>
        /// Each constant is a key in the battle string table. The string value, not the constant's
        /// name, is what GetLocalizedString looks up, so renaming a table entry means changing the
        /// literal here. Some names differ from their keys, such as drawFewerDieID and
        /// startOfBattleID.
        /// </summary>
        private const string xID = "X";
        private const string yID = "Y";
        private const string spaceID = "Space";
        private const string colonID = "Colon";
        private const string dotAtTheEndFormatID = "DotAtTheEndFormat";
        private const string diceTypeCharacterOwnerFormattID = "DiceTypeCharacterOwnerFormatt";
        private const string neutralID = "Neutral";

        private const string decreaseEffectID = "DecreaseEffect";
        private const string decreaseYourEffectID = "DecreaseYourEffect";
        private const string thenDecreaseEffectID = "ThenDecreaseEffect";
        private const string thenDecreaseYourEffectID = "ThenDecreaseYourEffect";
        private const string thenDecreaseThatSentinelEffectID = "ThenDecreaseThatSentinelEffect";
        private const string thenDecreaseThatEnemyEffectID = "ThenDecreaseThatEnemyEffect";
        private const string thenIncreaseEffectID = "ThenIncreaseEffect";
        private const string loseAllEffectID = "LoseAllEffect";
        private const string thenLoseAllEffectID = "ThenLoseAllEffect";
        private const string thenEnemyLoseAllEffectID = "ThenEnemyLoseAllEffect";

        // Action Topics
        private const string effectOwnerReceiveEffectID = "EffectOwnerReceiveEffect";
        private const string enemyEffectOwnerReceiveEffectID = "EnemyEffectOwnerReceiveEffect";
        private const string creatureWithEffectID = "CreatureWithEffect";
        private const string whenEnemyDefeatedBaseID = "WhenEnemyDefeatedBase";
        private const string whenEnemyDefeatedTagBaseID = "WhenEnemyDefeatedTagBase";
        private const string effectOwnerReceiveID = "EffectOwnerReceive";
        private const string purifyReceiveID = "Purify_DReceive";
        private const string corruptReceiveID = "Corrupt_DReceive";
        private const string purifyWordID = "Purification";
        private const string corruptionWordID = "Corruption";
        private const string additionalPurifyID = "AdditionalPurify";
        private const string forEachID = "ForEach";
        private const string previewDescriptionID = "PreviewDescription";
        private const string xTimesID = "XTimes";
        private const string whereXID = "WhereX";
        private const string whereXTimesID = "WhereXTimes";
        private const string ifYouDoID = "IfYouDo";
        private const string dieYouOwnID = "DieYouOwn";
        private const string inYourHandID = "InYourHand";
        private const string effectYouHaveID = "EffectYouHave";
        private const string effectSentinelsHaveID = "EffectSentinelsHave";
        private const string atTheEndOfItsTurnID = "AtTheEndOfItsTurn";
        private const string atTheEndOfTheirTurnID = "AtTheEndOfTheirTurn";
        private const string atTheEndOfYourTurnID = "AtTheEndOfYourTurn";
        private const string atTheEndOfYourNextTurnID = "AtTheEndOfYourNextTurn";
        private const string atTheEndOfEnemiesTurnID = "AtTheEndOfEnemiesTurn";
        private const string atTheStartOfEnemiesTurnID = "AtTheStartOfEnemiesTurn";
        private const string atTheStartOfItsTurnID = "AtTheStartOfItsTurn";
        private const string atTheStartOfTheirTurnID = "AtTheStartOfTheirTurn";
        private const string atTheStartOfYourTurnID = "AtTheStartOfYourTurn";
        private const string untilEndOfYourTurnID = "UntilEndOfYourTurn";
        private const string untilStartOfYourNextTurnID = "UntilStartOfYourNextTurn";
        private const string untilEndOfEnemiesTurnID = "UntilEndOfEnemiesTurn";
        private const string atTheStartOfTheBattleID = "AtTheStartOfTheBattle";
        private const string firstDrawPhaseEachBattleID = "FirstDrawPhaseEachBattle";
        private const string everyXTurnsID = "EveryXTurns";
        private const string nextTurnID = "NextTurn";
        private const string wheneverYouPlayAID = "WheneverYouPlayA";
        private const string addDieID = "AddDie";
        private const string drawFewerDieID = "SubtractDie";
        private const string discardDieFromHandID = "DiscardDieFromHand";
        private const string infinityID = "Infinity";
        private const string conditionActivationThenDecreaseFormatID = "ConditionActivationThenDecreaseFormat";
        private const string roundedUpID = "RoundedUp";
        private const string roundedDownID = "RoundedDown";
        private const string endTurnRemainDiceChantTextID = "EndTurnRemainDiceChant";

        private const string corruptionNotIncreasedByCorruptionModifierID = "CorruptionNotIncreasedByCorruptionModifier";
        private const string startOfBattleID = "StartBatChant";
        private const string wheneverYouShuffleYourDicePoolID = "WheneverYouShuffleYourDicePool";
        private const string spendXStarShardsID = "SpendXStarShards";
        private const string thisPurifyCanTriggerCriticalID = "ThisPurifyCanTriggerCritical";
        private const string wheneverYouDodgeCorruptionID = "WheneverYouDodgeCorruption";
        private const string ifHaveLessThanOtherwiseID = "IfHaveLessThanOtherwise";
        private const string ifHaveLessThanOtherwiseWindSkitter = "IfHaveLessThanOtherwiseWindSkitter";
        private const string dodgeCantBeLowerID = "DodgeCantBeLower";
        private const string resetSoulHeatID = "ResetSoulHeat";
        private const string onePlusChantingID = "OnePlusChanting";
        private const string evenOddSoulHeatID = "EvenOddSoulHeat";
        private const string halfOfYourSoulHeatID = "HalfOfYourSoulHeat";
        private const string increasesSoulHeatHeatID = "IncreasesSoulHeat";
        private const string actionTopicFormatID = "ActionTopicFormat";
        private const string whenTriggeredID = "WhenTriggered";
        private const string castOrbActionBaseID = "CastOrbActionBase";
        private const string drawTheSameAmountID = "DrawTheSameAmount";
        private const string whenReachEffectActivateBaseID = "WhenReachEffectActivateBase";
        private const string afterFirstCantSeeMeterBaseID = "AfterFirstCantSeeMeterBase";
        private const string afterFirstCantSeeMeterTagBaseID = "AfterFirstCantSeeMeterTagBase";
        private const string wheneverPlayAVirtueID = "WheneverPlayAVirtue";
        private const string wheneverPlayANonMandatoryVirtueID = "WheneverPlayANonMandatoryVirtue";
        private const string overCorruptChantID = "OverCorruptChant";
        private const string whenThisCounterReachesID = "WhenThisCounterReaches";

        /// <summary>
        /// Table asset that Start loads. Its TableChanged event feeds currentBattleTable.
        /// </summary>
        [SerializeField]
        private LocalizedStringTable battleTable;
        /// <summary>
        /// Event asset raised once, when the awaited table load in Start finishes and before
        /// LocalizationTableLoaded turns true.
        /// </summary>
        [SerializeField]
        private VoidEvent OnLocalizedTableLoaded;
        /// <summary>
        /// Supplies ReplacePreposition, which the two effect-owner formatters call only when an
        /// amount counts as infinite.
        /// </summary>
        [SerializeField]
        private EffectCustomDescription effectCustomDescription;

        /// <summary>
        /// Loaded table that every lookup reads. It stays null until BattleTableChanged has run and
        /// is replaced on each later TableChanged call.
        /// </summary>
        private StringTable currentBattleTable;

        /// <summary>
        /// Raised from the locale-change handler. Subscribers learn only that the language changed,
        /// not which locale was chosen.
        /// </summary>
        public Action OnLanguageChanged;

        /// <summary>
        /// Set only at the very end of Start, after the awaited load and after
        /// OnLocalizedTableLoaded has been raised.
        /// </summary>
        private bool localizationTableLoaded;
        public bool LocalizationTableLoaded
        {
            get { return localizationTableLoaded; }
        }

        /// <summary>
        /// Keeps a single instance. A later copy destroys its own GameObject, while the first one
        /// is marked to persist across scene loads. base.Awake runs in both branches.
        /// </summary>
        protected override void Awake()
        {
            if (ReferenceSingleton<LocalizationManager>.instance != null)
            {
                Destroy(base.gameObject);
            }
            else
            {
                DontDestroyOnLoad(base.gameObject);
            }
            base.Awake();
        }

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine. Both handlers are attached before the
        /// load starts so that the first TableChanged call is not missed. The yield waits on the
        /// asynchronous table operation, and only after it completes are the event raised and the
        /// flag set.
        /// </summary>
        IEnumerator Start()
        {
            LocalizationSettings.SelectedLocaleChanged += SelectedLanguage;
            battleTable.TableChanged += BattleTableChanged;
            yield return battleTable.GetTable();
            OnLocalizedTableLoaded.Raise();
            localizationTableLoaded = true;
        }

        /// <summary>
        /// Drops the locale argument and only forwards the notice to OnLanguageChanged, if anything
        /// subscribed.
        /// </summary>
        void SelectedLanguage(Locale locale)
        {
            OnLanguageChanged?.Invoke();
        }

        /// <summary>
        /// Public so it can serve as the TableChanged handler. Replacing the field here is what
        /// makes later lookups use the new table.
        /// </summary>
        public void BattleTableChanged(StringTable newStringTable)
        {
            currentBattleTable = newStringTable;
        }

        /// <summary>
        /// Central lookup behind every getter. Any exception while resolving the entry is logged
        /// and turned into a failure string that contains the key, so callers always get a string
        /// back. One such case is currentBattleTable still being null before the first load.
        /// </summary>
        public string GetLocalizedString(string ID)
        {
            try
            {
                var result = currentBattleTable[ID].LocalizedValue;
                return result;
            }
            catch (Exception)
            {
                Debug.Log($"GetLocalizedString failed. -> ID: {ID}");
                return $"GetLocalizedString failed. -> ID: {ID}";
            }
        }

        // BATTLE
        public string GetLocalizedClick()
        {
            return GetLocalizedString(clickID);
        }

        /// <summary>
        /// This text also replaces the unknown-amount markers in the formatters below.
        /// </summary>
        public string GetLocalizedX()
        {
            return GetLocalizedString(xID);
        }

        public string GetLocalizedY()
        {
            return GetLocalizedString(yID);
        }

        public string GetLocalizedSpace()
        {
            return GetLocalizedString(spaceID);
        }

        public string GetLocalizedColon()
        {
            return GetLocalizedString(colonID);
        }

        public string GetLocalizedDotAtTheEndFormat()
        {
            return GetLocalizedString(dotAtTheEndFormatID);
        }

        public string GetLocalizedDiceTypeCharacterOwnerFormatt()
        {
            return GetLocalizedString(diceTypeCharacterOwnerFormattID);
        }

        public string GetLocalizedNeutral()
        {
            return GetLocalizedString(neutralID);
        }

        /// <summary>
        /// Looks up the QuestionMark entry six times and joins the results. An entry of one mark
        /// therefore gives six marks in a row. Each pass does its own table lookup.
        /// </summary>
        public string GetLocalizedQuestionMarkSixTimes()
        {
            string result = "";
            for (int i = 0; i < 6; i++)
            {
                result += GetLocalizedString("QuestionMark");
            }
            return result;
        }

        public string GetLocalizedTouch()
        {
            return GetLocalizedString("Touch");
        }

        /// <summary>
        /// Fills the decrease template's amount slot with the localized DecreaseByHalf text instead
        /// of a number.
        /// </summary>
        public string GetLocalizedDecreaseEffectDecreaseByHalf(Effect effect)
        {
            return Smart.Format(GetLocalizedString(decreaseEffectID), effect.GetEffectName(), GetLocalizedString("DecreaseByHalf"));
        }

        /// <summary>
        /// playerEffect chooses the "your" variant of the template. The amount goes through the
        /// shared formatter, so an unknown amount prints as X.
        /// </summary>
        public string GetLocalizedDecreaseEffect(Effect effect, int decreaseAmount = 1, bool playerEffect = false)
        {
            string id = playerEffect ? decreaseYourEffectID : decreaseEffectID;
            return GetLocalizedIncreaseDecreaseEffectFormatted(effect, decreaseAmount, id);
        }

        public string GetLocalizedThenDecreaseEffect(Effect effect, int decreaseAmount, bool playerEffect = false)
        {
            string id = playerEffect ? thenDecreaseYourEffectID : thenDecreaseEffectID;
            return GetLocalizedIncreaseDecreaseEffectFormatted(effect, decreaseAmount, id);
        }

        /// <summary>
        /// String-amount variant used by GetLocalizedWhenReachEffectActivateBaseFormatted. It uses
        /// only the non-player then-decrease key and does no X substitution.
        /// </summary>
        string GetLocalizedThenDecreaseEffectFormatted(Effect effect, string amount)
        {
            return Smart.Format(GetLocalizedString(thenDecreaseEffectID), effect.GetEffectName(), amount);
        }

        public string GetLocalizedThenDecreaseThatSentinelEffect(Effect effect, int decreaseAmount)
        {
            return GetLocalizedIncreaseDecreaseEffectFormatted(effect, decreaseAmount, thenDecreaseThatSentinelEffectID);
        }

        /// <summary>
        /// Uses the same template as the numbered sentinel variant, but puts the DecreaseByHalf
        /// text in the amount slot.
        /// </summary>
        public string GetLocalizedThenDecreaseThatSentinelByHalfEffect(Effect effect)
        {
            return Smart.Format(GetLocalizedString(thenDecreaseThatSentinelEffectID), effect.GetEffectName(), GetLocalizedString("DecreaseByHalf"));
        }

        public string GetLocalizedThenDecreaseThatEnemyEffect(Effect effect, int decreaseAmount)
        {
            return GetLocalizedIncreaseDecreaseEffectFormatted(effect, decreaseAmount, thenDecreaseThatEnemyEffectID);
        }

        /// <summary>
        /// decreaseAmount fills the increase template's amount slot. NO_VALUE still becomes X.
        /// </summary>
        public string GetLocalizedThenIncreaseEffect(Effect effect, int decreaseAmount)
        {
            return GetLocalizedIncreaseDecreaseEffectFormatted(effect, decreaseAmount, thenIncreaseEffectID);
        }

        /// <summary>
        /// Shared formatter. Argument 0 is the effect name and argument 1 is the amount. When the
        /// amount equals EffectsValues.NO_VALUE, the template is formatted with the marker
        /// 99999999, and that marker in the result is then replaced by the localized X. For
        /// example, a template such as "lose {1} {0}" ends up as "lose X" followed by the effect
        /// name. Any other amount is inserted as a number.
        /// </summary>
        string GetLocalizedIncreaseDecreaseEffectFormatted(Effect effect, int amount, string idToUse)
        {
            if (amount == EffectsValues.NO_VALUE)
            {
                string formatted = Smart.Format(GetLocalizedString(idToUse), effect.GetEffectName(), 99999999);
                return formatted.Replace("99999999", GetLocalizedX());
            }
            return Smart.Format(GetLocalizedString(idToUse), effect.GetEffectName(), amount);
        }

        /// <summary>
        /// The three lose-all templates take only the effect name as their single argument.
        /// </summary>
        public string GetLocalizedLoseAllEffect(Effect effect)
        {
            return Smart.Format(GetLocalizedString(loseAllEffectID), effect.GetEffectName());
        }

        public string GetLocalizedThenLoseAllEffect(Effect effect)
        {
            return Smart.Format(GetLocalizedString(thenLoseAllEffectID), effect.GetEffectName());
        }

        public string GetLocalizedThenEnemyLoseAllEffect(Effect effect)
        {
            return Smart.Format(GetLocalizedString(thenEnemyLoseAllEffectID), effect.GetEffectName());
        }

        /// <summary>
        /// NO_VALUE or -1 prints the localized X. Amounts at or above EffectsValues.INFINITY take a
        /// separate path: the template first passes through ReplacePreposition, then receives one
        /// argument, the Infinity text formatted with the effect name. Otherwise argument 0 is the
        /// number and argument 1 the effect name. This is the reverse of the argument order in the
        /// decrease formatter.
        /// </summary>
        public string GetLocalizedEffectOwnerReceiveEffectFormatted(Effect effect, int amount)
        {
            string amountText = amount.ToString();
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                amountText = GetLocalizedX();
            }
            else if (amount >= EffectsValues.INFINITY)
            {
                return Smart.Format(effectCustomDescription.ReplacePreposition(GetLocalizedString(effectOwnerReceiveEffectID)), Smart.Format(GetLocalizedInfinity(), effect.GetEffectName()));
            }
            return Smart.Format(GetLocalizedString(effectOwnerReceiveEffectID), amountText, effect.GetEffectName());
        }

        /// <summary>
        /// Same three cases as the owner version, using the enemy template.
        /// </summary>
        public string GetLocalizedEnemyEffectOwnerReceiveEffectFormatted(Effect effect, int amount)
        {
            string amountText = amount.ToString();
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                amountText = GetLocalizedX();
            }
            else if (amount >= EffectsValues.INFINITY)
            {
                return Smart.Format(effectCustomDescription.ReplacePreposition(GetLocalizedString(enemyEffectOwnerReceiveEffectID)), Smart.Format(GetLocalizedInfinity(), effect.GetEffectName()));
            }
            return Smart.Format(GetLocalizedString(enemyEffectOwnerReceiveEffectID), amountText, effect.GetEffectName());
        }

        public string GetLocalizedCreatureWithEffect()
        {
            return GetLocalizedString(creatureWithEffectID);
        }

        public string GetLocalizedWhenEnemyDefeatedBase()
        {
            return GetLocalizedString(whenEnemyDefeatedBaseID);
        }

        public string GetLocalizedWhenEnemyDefeatedTagBase()
        {
            return GetLocalizedString(whenEnemyDefeatedTagBaseID);
        }

        public string GetLocalizedEffectOwnerReceive()
        {
            return GetLocalizedString(effectOwnerReceiveID);
        }

        /// <summary>
        /// Two-level format. The purify or corrupt receive template is filled with amount first,
        /// and that result becomes the single argument of the EffectOwnerReceive template. Because
        /// amount is an object, either a number or text can fill the inner slot.
        /// </summary>
        public string GetLocalizedEffectOwnerReceiveFormatted(bool purify, object amount)
        {
            return Smart.Format(GetLocalizedString(effectOwnerReceiveID), purify ? Smart.Format(GetLocalizedPurifyReceive(), amount) : Smart.Format(GetLocalizedCorruptReceive(), amount));
        }

        public string GetLocalizedPurifyReceive()
        {
            return GetLocalizedString(purifyReceiveID);
        }

        public string GetLocalizedCorruptReceive()
        {
            return GetLocalizedString(corruptReceiveID);
        }

        string GetLocalizedPurifyWord()
        {
            return GetLocalizedString(purifyWordID);
        }

        string GetLocalizedCorruptionWord()
        {
            return GetLocalizedString(corruptionWordID);
        }

        public string GetLocalizedPurifyOrCorruptionWord(bool purify)
        {
            if (!purify)
            {
                return GetLocalizedCorruptionWord();
            }
            return GetLocalizedPurifyWord();
        }

        public string GetLocalizedAdditionalPurify()
        {
            return GetLocalizedString(additionalPurifyID);
        }

        public string GetLocalizedForEach()
        {
            return GetLocalizedString(forEachID);
        }

        public string GetLocalizedPreviewDescription()
        {
            return GetLocalizedString(previewDescriptionID);
        }

        public string GetLocalizedXTimes()
        {
            return GetLocalizedString(xTimesID);
        }

        /// <summary>
        /// Three cases, checked in this order. An unknown amount (-1 or NO_VALUE) is formatted as
        /// 999999999 and swapped for the localized X. Otherwise, a non-empty bonusAmountEquation is
        /// swapped into the amount slot the same way. Otherwise the number is used as it is. The
        /// unknown check comes first, so an equation is ignored when the amount is unknown. For
        /// example, amount 3 with equation "2+Y" prints "2+Y" where the count goes, and amount 3
        /// with no equation prints 3.
        /// </summary>
        public string GetLocalizedXTimesFormatted(string firstArgument, int amount, string bonusAmountEquation = "")
        {
            if (amount == -1 || amount == EffectsValues.NO_VALUE)
            {
                amount = 999999999;
                return Smart.Format(GetLocalizedString(xTimesID), firstArgument, amount).Replace("999999999", GetLocalizedX());
            }
            if (bonusAmountEquation != "")
            {
                int placeholderAmount = 999999999;
                return Smart.Format(GetLocalizedString(xTimesID), firstArgument, placeholderAmount).Replace("999999999", bonusAmountEquation);
            }
            return Smart.Format(GetLocalizedString(xTimesID), firstArgument, amount);
        }

        public string GetLocalizedWhereX(string firstArgument, bool y, string thirdArgument)
        {
            return GetLocalizedWhereXFormatted(whereXID, firstArgument, y, thirdArgument);
        }

        public string GetLocalizedWhereXTimes(string firstArgument, bool y, string thirdArgument, bool removeThirdArgument = false)
        {
            return GetLocalizedWhereXFormatted(whereXTimesID, firstArgument, y, thirdArgument, removeThirdArgument);
        }

        /// <summary>
        /// Argument 1 is the localized Y when y is true and X otherwise. With removeThirdArgument,
        /// the {2} placeholder is stripped from the template before formatting, and " {2}" is
        /// removed first so that no stray space is left. thirdArgument is then not passed at all.
        /// </summary>
        string GetLocalizedWhereXFormatted(string id, string firstArgument, bool y, string thirdArgument, bool removeThirdArgument = false)
        {
            if (removeThirdArgument)
            {
                return Smart.Format(GetLocalizedString(id).Replace(" {2}", "").Replace("{2}", ""), firstArgument, y ? GetLocalizedY() : GetLocalizedX());
            }
            else
            {
                return Smart.Format(GetLocalizedString(id), firstArgument, y ? GetLocalizedY() : GetLocalizedX(), thirdArgument);
            }
        }

        public string GetLocalizedIfYouDo()
        {
            return GetLocalizedString(ifYouDoID);
        }

        /// <summary>
        /// Simplified Chinese with isTheAmountOf uses its own key. Every other case uses DieYouOwn.
        /// </summary>
        public string GetLocalizedDieYouOwn(bool isTheAmountOf)
        {
            if (isTheAmountOf && LanguagesIndexes.IsCurrentLanguageSimplifiedChinese())
            {
                return GetLocalizedString("TheAmountOfDieYouOwnChinese");
            }
            return GetLocalizedString(dieYouOwnID);
        }

        /// <summary>
        /// Only when asked, and only for Japanese or Traditional Chinese, the entry is passed
        /// through RemoveLast before it is returned. Other languages get the entry unchanged.
        /// </summary>
        public string GetLocalizedInYourHand(bool removeDotIfJapaneseOrTraditionalChinese)
        {
            string localizedInYourHand = GetLocalizedString(inYourHandID);
            if (removeDotIfJapaneseOrTraditionalChinese)
            {
                if (LanguagesIndexes.IsCurrentLanguageJapanese() ||
                    LanguagesIndexes.IsCurrentLanguageTraditionalChinese())
                {
                    localizedInYourHand = localizedInYourHand.RemoveLast();
                }
            }

            return localizedInYourHand;
        }
        
        public string GetLocalizedEffectYouHave()
        {
            return GetLocalizedString(effectYouHaveID);
        }

        public string GetLocalizedEffectSentinelsHaveFormatted(Effect effect)
        {
            return Smart.Format(GetLocalizedString(effectSentinelsHaveID), effect.GetEffectName());
        }

        /// <summary>
        /// Builds a compact code from chapter numbers 1 to 3 that are absent from chapterMute, plus
        /// C4 when MapHandler reports IsOnAstreasHeart and chapter 3 is not muted. An empty list
        /// returns an empty string without any checks. For example, chapterMute {2} gives "C1C3",
        /// or "C1C3C4" on Astrea's Heart. Only Contains is used, so duplicates make no difference.
        /// No table lookup happens here.
        /// </summary>
        public string GetChapterAppearanceText(List<int> chapterMute)
        {
            string muteText = "";

            if (chapterMute.Count > 0)
            {
                for (int i = 1; i < 4; i++)
                {
                    if (!chapterMute.Contains(i))
                    {
                        muteText += $"C{i}";
                    }
                }

                if (ReferenceSingleton<AssetsReference>.Instance.MapHandler.IsOnAstreasHeart && !chapterMute.Contains(3))
                {
                    muteText += "C4";
                }
            }

            return muteText;
        }

        public string GetLocalizedAtTheEndOfItsTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheEndOfItsTurnID, withSpace);
        }

        public string GetLocalizedAtTheEndOfTheirTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheEndOfTheirTurnID, withSpace);
        }

        public string GetLocalizedAtTheEndOfYourTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheEndOfYourTurnID, withSpace);
        }

        public string GetLocalizedAtTheEndOfYourNextTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheEndOfYourNextTurnID, withSpace);
        }

        public string GetLocalizedAtTheEndOfEnemiesTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheEndOfEnemiesTurnID, withSpace);
        }

        public string GetLocalizedAtTheStartOfEnemiesTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheStartOfEnemiesTurnID, withSpace);
        }

        public string GetLocalizedAtTheStartOfItsTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheStartOfItsTurnID, withSpace);
        }

        public string GetLocalizedAtTheStartOfTheirTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheStartOfTheirTurnID, withSpace);
        }

        public string GetLocalizedAtTheStartOfYourTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheStartOfYourTurnID, withSpace);
        }

        public string GetLocalizedUntilStartOfYourNextTurn()
        {
            return GetLocalizedString(untilStartOfYourNextTurnID);
        }

        public string GetLocalizedAtTheStartOfTheBattle(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheStartOfTheBattleID, withSpace);
        }
        
        public string GetLocalizedFirstDrawPhaseEachBattle(bool withSpace = false)
        {
            return TurnStringWithSpace(firstDrawPhaseEachBattleID, withSpace);
        }

        /// <summary>
        /// withSpace appends the localized Space entry rather than a literal space, so the
        /// separator follows the current language's table.
        /// </summary>
        string TurnStringWithSpace(string id, bool withSpace)
        {
            return GetLocalizedString(id) + (withSpace ? GetLocalizedSpace() : "");
        }

        public string GetLocalizedNextTurn()
        {
            return GetLocalizedString(nextTurnID);
        }

        public string GetLocalizedEveryXTurns()
        {
            return GetLocalizedString(everyXTurnsID);
        }

        public string GetLocalizedWheneverYouPlayA()
        {
            return GetLocalizedString(wheneverYouPlayAID);
        }

        public string GetLocalizedAddDie()
        {
            return GetLocalizedString(addDieID);
        }

        public string GetLocalizedSubtractDie()
        {
            return GetLocalizedString(drawFewerDieID);
        }

        public string GetLocalizedDiscardDieFromHand()
        {
            return GetLocalizedString(discardDieFromHandID);
        }

        /// <summary>
        /// Also used as a template. The infinite-amount branches format it with the effect name.
        /// </summary>
        public string GetLocalizedInfinity()
        {
            return GetLocalizedString(infinityID);
        }

        /// <summary>
        /// The third argument is a full then-decrease sentence built with the non-player key.
        /// decreaseAmount defaults to 1, and NO_VALUE becomes X through the shared formatter.
        /// </summary>
        public string GetLocalizedConditionActivationThenDecreaseFormatFormatted(string firstArgument, string secondArgument, Effect effect, int decreaseAmount = 1)
        {
            return Smart.Format(GetLocalizedString(conditionActivationThenDecreaseFormatID), firstArgument, secondArgument, GetLocalizedThenDecreaseEffect(effect, decreaseAmount));
        }

        public string GetLocalizedRoundedUp()
        {
            return GetLocalizedString(roundedUpID);
        }

        public string GetLocalizedRoundedDown()
        {
            return GetLocalizedString(roundedDownID);
        }

        public string GetLocalizedEndTurnRemainDiceChantText()
        {
            return GetLocalizedString(endTurnRemainDiceChantTextID);
        }

        public string GetLocalizedCorruptionNotIncreasedByCorruptionModifier()
        {
            return GetLocalizedString(corruptionNotIncreasedByCorruptionModifierID);
        }

        public string GetLocalizedStartOfBattle()
        {
            return GetLocalizedString(startOfBattleID);
        }

        public string GetWheneverYouShuffleYourDicePool()
        {
            return GetLocalizedString(wheneverYouShuffleYourDicePoolID);
        }

        public string GetLocalizedSpendXStarShards()
        {
            return GetLocalizedString(spendXStarShardsID);
        }

        public string GetLocalizedThisPurifyCanTriggerCritical()
        {
            return GetLocalizedString(thisPurifyCanTriggerCriticalID);
        }

        public string GetLocalizedWheneverYouDodgeCorruption()
        {
            return GetLocalizedString(wheneverYouDodgeCorruptionID);
        }

        /// <summary>
        /// Argument order: the effect's MaxEffectAmount, its name, then the two action descriptions
        /// as given.
        /// </summary>
        public string GetLocalizedIfHaveLessThanOtherwiseFormatted(Effect effect, string firstActionDescription, string secondActionDescription)
        {
            return Smart.Format(GetLocalizedString(ifHaveLessThanOtherwiseID), effect.MaxEffectAmount, effect.GetEffectName(), firstActionDescription, secondActionDescription);
        }

        public string GetLocalizedDodgeCantBeLower()
        {
            return GetLocalizedString(dodgeCantBeLowerID);
        }

        public string GetLocalizedResetSoulHeat()
        {
            return GetLocalizedString(resetSoulHeatID);
        }

        public string GetLocalizedOnePlusChanting()
        {
            return GetLocalizedString(onePlusChantingID);
        }

        public string GetLocalizedEvenOddSoulHeat()
        {
            return GetLocalizedString(evenOddSoulHeatID);
        }

        public string GetLocalizedHalfOfYourSoulHeat()
        {
            return GetLocalizedString(halfOfYourSoulHeatID);
        }

        /// <summary>
        /// increaseAmount fills the template's only argument.
        /// </summary>
        public string GetLocalizedIncreasesSoulHeatHeatID(int increaseAmount)
        {
            return Smart.Format(GetLocalizedString(increasesSoulHeatHeatID), increaseAmount);
        }

        public string GetLocalizedActionTopicFormat()
        {
            return GetLocalizedString(actionTopicFormatID);
        }

        public string GetLocalizedWhenTriggered()
        {
            return GetLocalizedString(whenTriggeredID);
        }

        public string GetLocalizedCastOrbActionBase()
        {
            return GetLocalizedString(castOrbActionBaseID);
        }

        public string GetLocalizedDrawTheSameAmount()
        {
            return GetLocalizedString(drawTheSameAmountID);
        }

        /// <summary>
        /// amountToTriggerText fills argument 0 and the effect name fills argument 1.
        /// activationDescription passes through RemoveLastIfDotOrComma and UppercaseFirst before it
        /// fills argument 2. Argument 3 is a then-decrease sentence whose amount is the
        /// preformatted amountToTriggerFormatted text.
        /// </summary>
        public string GetLocalizedWhenReachEffectActivateBaseFormatted(string amountToTriggerText, Effect effect, string activationDescription, string amountToTriggerFormatted)
        {
            return Smart.Format(GetLocalizedString(whenReachEffectActivateBaseID), amountToTriggerText, effect.GetEffectName(), activationDescription.RemoveLastIfDotOrComma().UppercaseFirst(), GetLocalizedThenDecreaseEffectFormatted(effect, amountToTriggerFormatted));
        }

        public string GetLocalizedAfterFirstCantSeeMeterBase(string meterNameLocalized)
        {
            return Smart.Format(GetLocalizedString(afterFirstCantSeeMeterBaseID), meterNameLocalized);
        }

        public string GetLocalizedAfterFirstCantSeeMeterTagBase(string meterNameLocalized, Effect effect)
        {
            return Smart.Format(GetLocalizedString(afterFirstCantSeeMeterTagBaseID), meterNameLocalized, effect.GetEffectName());
        }

        public string GetLocalizedWheneverPlayAVirtue()
        {
            return GetLocalizedString(wheneverPlayAVirtueID);
        }

        public string GetLocalizedWheneverPlayANonMandatoryVirtue()
        {
            return GetLocalizedString(wheneverPlayANonMandatoryVirtueID);
        }

        public string GetLocalizedOverCorruptChant()
        {
            return GetLocalizedString(overCorruptChantID);
        }

        public string GetLocalizedWhenThisCounterReaches()
        {
            return GetLocalizedString(whenThisCounterReachesID);
        }

        // CRITICAL MOMENT
        public string GetLocalizedGainWithDrawBack()
        {
            // The getters from here on pass key literals directly instead of constants; the
            // literal is the table key.
            return GetLocalizedString("GainWithDrawBackChant");
        }

        public string GetLocalizedNeutralDie()
        {
            return GetLocalizedString("NeutralDie");
        }

        public string GetLocalizedUnforgeable()
        {
            return GetLocalizedString("Unforgeable");
        }

        /// <summary>
        /// The _N key is a separate table entry from the one GetLocalizedUnforgeable reads.
        /// </summary>
        public string GetLocalizedUnforgeableKeyword()
        {
            return GetLocalizedString("Unforgeable_N");
        }

        public string GetLocalizedLockedAction()
        {
            return GetLocalizedString("LockedAction");
        }

        public string GetLocalizedLockedTagName()
        {
            return GetLocalizedString("Locked_N");
        }

        public string GetLocalizedCustom()
        {
            return GetLocalizedString("Custom");
        }

        /// <summary>
        /// A plain lookup of the Muted key. An absent entry returns GetLocalizedString's failure
        /// text, not null.
        /// </summary>
        public string GetLocalizedMuted()
        {
            return GetLocalizedString("Muted");
        }
    }
}
