/*
 * Holds an ordered, cumulative ladder of difficulty modifiers as a ScriptableObject and answers
 * gameplay and UI queries about which of them are in force. The current level index is read from
 * the player run data on every check, and most queries walk difficultyLevelDatas from index 0 up
 * to and including that index, so reaching a level keeps every lower entry active too. A few
 * queries look only at the entry at exactly the current index. Each DifficultyLevelData entry
 * carries a DifficultyLevelEnum value that decides which of its fields matter. The outer class
 * filters entries by that value and turns them into starting effects, actions, flags, an area
 * override or localized text. The anomalyLevel flag switches which run-data fields are read and
 * which localization keys are used.
 */
using GalreNia.Events;
using Febucci.UI;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.SceneManagement;
using TMPro;
using NaughtyAttributes;

namespace Astrea
{
    /// <summary>
    /// Array order is significant: index i is the entry that turns on at difficulty level i, and
    /// everything below it stays on.
    /// </summary>
    [CreateAssetMenu(fileName = "DifficultyLevel", menuName = "Data/DifficultyLevels/DifficultyLevel")]
    public class DifficultyLevel : ScriptableObject
    {
		[Header("Difficulty Level Datas")]
		[SerializeField] private DifficultyLevelData[] difficultyLevelDatas;

		/// <summary>
		/// Localization key chosen by the anomalyLevel flag, so one asset type serves both
		/// difficulty tracks with different info text.
		/// </summary>
		string difficultyLevelInfoDescriptionID => anomalyLevel ? "AnomalyLevelInfoDescription" : "AstreaLevelInfoDescription";
		public string GetDifficultyLevelInfoDescription() => GetLocalizedString(difficultyLevelInfoDescriptionID);
	    public DifficultyLevelData[] DifficultyLevelDatas => difficultyLevelDatas;
	    /// <summary>
	    /// Excludes the last entry from the visible count. For example, 12 entries have indices 0
	    /// to 11, and this returns 10.
	    /// </summary>
	    public int MaxNonHiddenLevel => difficultyLevelDatas.Length - 2;

		[Header("Anomaly Level")]
		[SerializeField] private bool anomalyLevel = false;
		/// <summary>
		/// These four fields are only shown in the inspector for anomaly assets. They feed
		/// ActivateTargetsReceivesCorruptionDifficultyLevel, the turn gate in
		/// IsTargetsReceivesCorruptionDifficultyLevelActive and the start-of-battle description
		/// text.
		/// </summary>
		[SerializeField, ShowIf("anomalyLevel")] private OmenLogic targetsReceiveCorruptionOmenLogic;
		[SerializeField, ShowIf("anomalyLevel")] private int targetsReceiveCorruptionAmount;
		[SerializeField, ShowIf("anomalyLevel")] private int turnsToStartActivatingReceiveCorruptionAmount;
		[SerializeField, ShowIf("anomalyLevel")] private OnStartOfBattleOmenData onStartOfBattleOmenData;
	    public bool AnomalyLevel => anomalyLevel;

		[Header("Sprites")]
		[SerializeField] private Sprite nonHiddenLevelSprite;
		[SerializeField] private Sprite hiddenLevelSprite;
		[SerializeField] private Sprite defeatedLevelSprite;
	    public Sprite NonHiddenLevelSprite => nonHiddenLevelSprite;
	    public Sprite HiddenLevelSprite => hiddenLevelSprite;
	    public Sprite DefeatedLevelSprite => defeatedLevelSprite;

		[Header("Astrea Level")]
		[SerializeField, HideIf("anomalyLevel")] private AreaEnum normalArea4AreaEnum;

		/// <summary>
		/// Read through the singleton on each access rather than cached, so the current node, area
		/// and boss state are always those of the live map.
		/// </summary>
		MapHandler mapHandler => ReferenceSingleton<AssetsReference>.Instance.MapHandler;

	    /// <summary>
	    /// Sums the integer percentages of every active INCREASEMAXCORRUPTION entry. Each entry
	    /// contributes either its single value or its per-area value for the current area and boss
	    /// state.
	    /// </summary>
	    public float GetDifficultyLevelIncreaseMaxCorruptionPercentage()
	    {
		    var totalPercentage = 0;
		    for (var i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    var difficultyLevelData = difficultyLevelDatas[i];
			    if (difficultyLevelData.IsIncreaseMaxCorruptionPercentage)
			    {
				    if (difficultyLevelData.IncreaseMaxCorruptionPercentageCustomPerArea)
					    totalPercentage += difficultyLevelData.GetIncreaseMaxCorruptionPercentagePerArea(mapHandler);
				    else
					    totalPercentage += difficultyLevelData.IncreaseMaxCorruptionPercentage;
			    }
		    }

		    // Converts whole percent to a fraction. For example, active entries of 10 and 15 sum
		    // to 25 and return 0.25.
		    return totalPercentage / 100f; //transform into actual percentage
	    }

	    /// <summary>
	    /// Builds a StartingEffect for each active STARTINGEFFECT entry. When startOfBattle is
	    /// false, entries flagged StartOfBattle are left out, so a caller can request only the
	    /// non-battle ones.
	    /// </summary>
	    public List<StartingEffect> GetDifficultyLevelStartingEffects(CorruptedAnimalData corruptedAnimalData, bool startOfBattle)
	    {
		    var startingEffects = new List<StartingEffect>();
		    for (var i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    var difficultyLevelData = difficultyLevelDatas[i];
			    if (difficultyLevelData.IsStartingEffect)
			    {
				    // Passing true includes both kinds of entry. Passing false drops those marked
				    // StartOfBattle.
				    if (startOfBattle || !difficultyLevelData.StartOfBattle)
				    {
					    var amount = 0;
					    if (difficultyLevelData.VariableAmount)
					    {
						    // The node type decides the amount first. Normal battles and events
						    // use the normal amount, and hard battles use the hard amount. Only on
						    // other nodes does the animal data matter: a corruption source gets
						    // the boss amount, and anything else, minion or not, gets the minion
						    // amount.
						    if (mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLENORMAL || mapHandler.CurrentNodeData.NodeEnum == NodeEnum.EVENT)
							    amount = difficultyLevelData.NormalEnemyEffectAmount;
						    else if (mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLEHARD)
							    amount = difficultyLevelData.HardEnemyEffectAmount;
						    else if (corruptedAnimalData.CorruptionSource)
							    amount = difficultyLevelData.BossEffectAmount;
						    else if (corruptedAnimalData.Minion)
							    amount = difficultyLevelData.MinionEffectAmount;
						    else
							    amount = difficultyLevelData.MinionEffectAmount;
					    }
					    else
						    amount = difficultyLevelData.EffectAmount;

					    startingEffects.Add(new StartingEffect(difficultyLevelData.Effect, amount));
				    }
			    }
		    }

		    return startingEffects;
	    }

	    /// <summary>
	    /// Lists the Effect of each active starting-effect entry that is not described by a tag, so
	    /// the UI can show these as effect tags. Entries described by tags are returned by
	    /// GetDifficultyLevelTagsForTags instead.
	    /// </summary>
	    public List<Effect> GetDifficultyLevelEffectsForTags()
	    {
		    var tagsList = new List<Effect>();
		    for (var i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    if (difficultyLevelDatas[i].IsStartingEffect && !difficultyLevelDatas[i].UseTagForDescription)
				    tagsList.Add(difficultyLevelDatas[i].Effect);
		    }

		    return tagsList;
	    }

	    /// <summary>
	    /// Collects the Tag of each active entry that uses a tag for its description. Tags marked
	    /// for tinting only are left out, so they never appear as their own tag.
	    /// </summary>
	    public List<Tag> GetDifficultyLevelTagsForTags()
	    {
		    var tagsList = new List<Tag>();
		    for (var i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    if (difficultyLevelDatas[i].UseTagForDescription && !difficultyLevelDatas[i].UseTagOnlyForTinting)
				    tagsList.Add(difficultyLevelDatas[i].Tag);
		    }

		    return tagsList;
	    }

	    /// <summary>
	    /// Looks only at the entry at exactly the current index. It returns null if that entry is
	    /// not a starting effect or if the index is outside the array, for example -1.
	    /// </summary>
	    public Effect GetCurrentDifficultyLevelEffect()
	    {
		    for (int i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsCurrentDifficultyLevel(i) && difficultyLevelDatas[i].IsStartingEffect)
				    return difficultyLevelDatas[i].Effect;
		    }

		    return null;
	    }

	    /// <summary>
	    /// Returns how many active entries are MODIFYENEMIES, not their position. For example, with
	    /// such entries at indices 2 and 5 and a current level of 6, the result is 2.
	    /// </summary>
	    public int GetDifficultyLevelModifyEnemiesHighestIndex()
	    {
		    var index = 0;
		    for (var i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    if (difficultyLevelDatas[i].IsModifyEnemies)
					index++;
		    }

		    return index;
	    }

	    public bool IsBrokenShrinesDifficultyLevelActive()
	    {
		    for (int i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    if (difficultyLevelDatas[i].IsBrokenShrines)
				    return true;
		    }

		    return false;
	    }

	    /// <summary>
	    /// Needs two conditions at once: an active TARGETSRECEIVECORRUPTION entry, and a battle
	    /// turn counter that has reached turnsToStartActivatingReceiveCorruptionAmount. It reads
	    /// CurrentBattle, so it is only meaningful while a battle exists.
	    /// </summary>
	    public bool IsTargetsReceivesCorruptionDifficultyLevelActive()
	    {
		    for (int i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    if (difficultyLevelDatas[i].IsTargetsReceivesCorruption && ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter >= turnsToStartActivatingReceiveCorruptionAmount)
				    return true;
		    }

		    return false;
	    }

	    /// <summary>
	    /// Fires the configured omen with targetsReceiveCorruptionAmount as its amount. The other
	    /// arguments are left empty and the modifier is set to NONE.
	    /// </summary>
	    public void ActivateTargetsReceivesCorruptionDifficultyLevel()
	    {
		    targetsReceiveCorruptionOmenLogic.ActivateOmen(null, targetsReceiveCorruptionAmount, null, null,
			    CorruptionPurifyModifierEnum.NONE, false);
	    }

	    public bool IsDoubleBossDifficultyLevelActive()
	    {
		    for (int i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    if (difficultyLevelDatas[i].IsDoubleBoss)
				    return true;
		    }

		    return false;
	    }

	    /// <summary>
	    /// Overwrites the final slot of the area order with the Astrea's Heart area. The array must
	    /// have at least one element.
	    /// </summary>
	    public void InitializeAstreasHeartLevelAreaOrder(AreaEnum[] areaOrder)
	    {
		    areaOrder[areaOrder.Length - 1] = GetAstreasHeartAreaEnum();
	    }

	    /// <summary>
	    /// Scans downward from the highest index so that the highest active oracle entry decides
	    /// the area. Before returning that entry's area, it raises that entry's setup event. With
	    /// no active oracle entry, the serialized normal area is used and no event is raised.
	    /// </summary>
	    AreaEnum GetAstreasHeartAreaEnum()
	    {
		    for (int i = difficultyLevelDatas.Length - 1; i >= 0; i--)
		    {
			    // Uses continue, not break, because the loop runs from high to low indices and
			    // must skip levels not yet reached.
			    if (IsIndexHigherThanDifficultyLevel(i))
				    continue;

			    if (difficultyLevelDatas[i].IsFightSixCorruptedOracles)
			    {
				    difficultyLevelDatas[i].OnSetupMapFightMoreThanOneCorruptedOracleEvent.Raise();
				    return difficultyLevelDatas[i].FightMoreThanOneCorruptedOracleAreaEnum;
			    }
			    else if (difficultyLevelDatas[i].IsFightTwoCorruptedOracles)
			    {
				    difficultyLevelDatas[i].OnSetupMapFightMoreThanOneCorruptedOracleEvent.Raise();
				    return difficultyLevelDatas[i].FightMoreThanOneCorruptedOracleAreaEnum;
			    }
		    }

		    return normalArea4AreaEnum;
	    }

	    public bool IsDontRecoverHeartsDifficultyLevelActive()
	    {
		    for (int i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    if (difficultyLevelDatas[i].IsDontRecoverHearts)
				    return true;
		    }

		    return false;
	    }

	    public bool IsIncreaseCostsDifficultyLevelActive()
	    {
		    for (int i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    if (difficultyLevelDatas[i].IsIncreaseCosts)
				    return true;
		    }

		    return false;
	    }

	    public bool IsLessAccessibleDestroyDifficultyLevelActive()
	    {
		    for (int i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    if (difficultyLevelDatas[i].IsLessAccessiblesDestroy)
				    return true;
		    }

			return false;
	    }

	    /// <summary>
	    /// Compares against a freshly read current index on every call, so loops stay correct even
	    /// if the run data changes. A current index of -1 makes index 0 count as higher, so no
	    /// entry applies.
	    /// </summary>
	    bool IsIndexHigherThanDifficultyLevel(int i) => i > GetCurrentDifficultyLevelIndex();

		/// <summary>
		/// Outside a battle scene this reads the character's selected level, and inside a battle it
		/// reads the level stored for the current run. anomalyLevel picks between the anomaly field
		/// and the Astrea field in each case.
		/// </summary>
		public int GetCurrentDifficultyLevelIndex()
		{
			var difficultyLevelIndex = -1;

			if (!GameScenesUtils.IsBattleScene())
				difficultyLevelIndex = anomalyLevel ? ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacterCurrentAnomalyLevel : ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacterCurrentAstreaLevel;
			else
				difficultyLevelIndex = anomalyLevel ? ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel : ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel;

			return difficultyLevelIndex;
		}

	    /// <summary>
	    /// An exact match, used by the queries that describe only the newest level rather than the
	    /// cumulative set.
	    /// </summary>
	    bool IsCurrentDifficultyLevel(int i) => i == GetCurrentDifficultyLevelIndex();

	    /// <summary>
	    /// Initializes the start-of-turn omen of each active EVERYXTURNSEFFECT entry. Nothing is
	    /// set up on the Astrea's Heart map.
	    /// </summary>
	    public void InitializeDifficultyLevelEveryXTurnsEffect()
	    {
		    if(mapHandler.IsOnAstreasHeart)
				return;

		    for (int i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    var difficultyLevelData = difficultyLevelDatas[i];
			    if (difficultyLevelData.IsEveryXTurnsEffect)
				    difficultyLevelData.EveryXTurnsOmenData.Initialize(null);
		    }
	    }

	    /// <summary>
	    /// Reports the effect of each active every-X-turns entry not described by a tag. It reads
	    /// the effect from the omen's battle action, not from the entry's own effect field.
	    /// </summary>
	    public List<Effect> GetDifficultyLevelEveryXTurnsEffects()
	    {
		    var everyXTurnsEffects = new List<Effect>();
		    for (var i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    var difficultyLevelData = difficultyLevelDatas[i];
			    if (difficultyLevelData.IsEveryXTurnsEffect && !difficultyLevelDatas[i].UseTagForDescription)
			    {
				    var battleAction = difficultyLevelData.EveryXTurnsOmenData.BattleAction;
				    // Only DefaultEffectAction actions expose an Effect. Entries with any other
				    // action type add nothing to the list.
				    if (battleAction is BattleActions.DefaultEffectAction)
				    {
					    var defaultEffectAction = battleAction as BattleActions.DefaultEffectAction;
					    everyXTurnsEffects.Add(defaultEffectAction.Effect);
				    }
			    }
		    }

		    return everyXTurnsEffects;
	    }

	    public Effect GetCurrentDifficultyLevelEveryXTurnsEffect()
	    {
		    for (var i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsCurrentDifficultyLevel(i))
			    {
				    var difficultyLevelData = difficultyLevelDatas[i];
				    if (difficultyLevelData.IsEveryXTurnsEffect)
				    {
					    var battleAction = difficultyLevelData.EveryXTurnsOmenData.BattleAction;
					    if (battleAction is BattleActions.DefaultEffectAction)
					    {
						    return (battleAction as BattleActions.DefaultEffectAction).Effect;
					    }
				    }
			    }
		    }

		    return null;
	    }

	    /// <summary>
	    /// Counterpart to InitializeDifficultyLevelEveryXTurnsEffect: it removes each active
	    /// every-X-turns omen. Unlike the initializer, it has no Astrea's Heart check.
	    /// </summary>
	    public void UnsubscribeDifficultyLevelEveryXTurnsEffect()
	    {
		    for (int i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    var difficultyLevelData = difficultyLevelDatas[i];
			    if (difficultyLevelData.IsEveryXTurnsEffect)
				    difficultyLevelData.EveryXTurnsOmenData.OmenRemoved();
		    }
	    }

	    /// <summary>
	    /// Gives the player a StartingEffect for each active EVERYXACTIONS entry, or an empty list
	    /// on Astrea's Heart.
	    /// </summary>
	    public List<StartingEffect> GetDifficultyLevelPlayerStartingEffects()
	    {
		    var startingEffects = new List<StartingEffect>();

		    if(mapHandler.IsOnAstreasHeart)
			    return startingEffects;

			for (var i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    var difficultyLevelData = difficultyLevelDatas[i];
			    if (difficultyLevelData.IsEveryXActions)
			    {
				    var trigger = difficultyLevelData.EveryXActionsTrigger;
				    // The trigger count is passed as the effect amount, so the number of actions
				    // between corruptions travels inside the StartingEffect.
				    startingEffects.Add(new StartingEffect(difficultyLevelData.EveryXActionsCorruptActionEffect, trigger));
			    }
		    }

		    return startingEffects;
	    }

	    /// <summary>
	    /// Picks one action face per active STARTINGACTION entry, chosen by the current area index
	    /// from the entry's per-area array. Returns an empty list on Astrea's Heart.
	    /// </summary>
	    public List<OmenLogicActionFace> GetDifficultyLevelPlayerStartingAction()
	    {
		    var startingActions = new List<OmenLogicActionFace>();

		    if(mapHandler.IsOnAstreasHeart)
			    return startingActions;

			for (var i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    var difficultyLevelData = difficultyLevelDatas[i];
			    if (difficultyLevelData.IsStartingAction)
			    {
				    startingActions.Add(difficultyLevelData.OmenLogicActionFaces.GetItemCheckingArrayLength(mapHandler.CurrentAreaIndex));
			    }
		    }

		    return startingActions;
	    }

	    /// <summary>
	    /// An entry qualifies when either its primary or its secondary enum is the
	    /// shuffle-dice-pool type. This lets a single level pair another modifier with a shuffle
	    /// action. There is no Astrea's Heart check here.
	    /// </summary>
	    public List<OmenLogicActionFace> GetDifficultyLevelOnShuffleDicePoolAction()
	    {
		    var shuffleDicePoolActions = new List<OmenLogicActionFace>();
		    for (var i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsIndexHigherThanDifficultyLevel(i))
				    break;

			    var difficultyLevelData = difficultyLevelDatas[i];
			    if (difficultyLevelData.IsOnShuffleDicePoolAction || difficultyLevelData.IsSecondOnShuffleDicePoolAction)
			    {
				    shuffleDicePoolActions.Add(difficultyLevelData.OmenLogicActionFaces.GetItemCheckingArrayLength(mapHandler.CurrentAreaIndex));
			    }
		    }

		    return shuffleDicePoolActions;
	    }

	    /// <summary>
	    /// Returns the tag of the entry at exactly the current index, or null if that entry does
	    /// not use a tag for its description.
	    /// </summary>
	    public Tag GetCurrentDifficultyTag()
	    {
		    for (int i = 0; i < difficultyLevelDatas.Length; i++)
		    {
			    if (IsCurrentDifficultyLevel(i))
			    {
				    var difficultyLevelData = difficultyLevelDatas[i];
				    if (difficultyLevelData.UseTagForDescription)
				    {
					    return difficultyLevelData.Tag;
				    }
			    }
		    }

		    return null;
	    }

	    /// <summary>
	    /// Describes the entry at the given index, not the current level, so the UI can list every
	    /// level. The first matching enum branch returns early. Other types, and starting-action or
	    /// shuffle entries that skip both inner returns, fall through to the generic text at the
	    /// end.
	    /// </summary>
	    public string GetLocalizedDifficultyLevelDescription(int index)
	    {
		    var difficultyLevelData = difficultyLevelDatas[index];
		    var difficultyLevelDescriptionID = difficultyLevelData.DifficultyLevelDescriptionID;
			if(difficultyLevelData.IsStartingEffect)
			{
				if(difficultyLevelData.StartOfBattle)
				{
					// Start-of-battle text is built in three parts: the omen's prefix, a localized
					// space, and the action description for EffectAmount with its first letter
					// lowercased to continue the sentence.
					return onStartOfBattleOmenData.GetStartOfBattleLocalizedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + difficultyLevelData.StartOfBattleBattleActionForDescription.GetActionDescription(difficultyLevelData.EffectAmount).LowercaseFirst();
				}
				else 
				{
					// The localized string receives the effect name as its first format argument.
					return Smart.Format(GetLocalizedString(difficultyLevelDescriptionID), difficultyLevelData.Effect.GetEffectName());
				}
			}
			else if(difficultyLevelData.IsStartingAction || difficultyLevelData.IsOnShuffleDicePoolAction)
			{
				// Descriptions always use the first action face, even though gameplay picks a face
				// by area. The shown value is either the inspector override or that face's own
				// ActionValue.
				var actionFace = difficultyLevelData.OmenLogicActionFaces.First().ActionFace;
				var valueForDescription = difficultyLevelData.UseDifferentValueForDescription ? difficultyLevelData.DifferentValueForDescription : actionFace.ActionValue;
				
				if(difficultyLevelData.IsStartingAction)
				{
					return  ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedStartOfBattle() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + actionFace.BattleAction.GetActionDescription(valueForDescription).LowercaseFirst();
				}
				else if(difficultyLevelData.IsOnShuffleDicePoolAction)
				{
					return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetWheneverYouShuffleYourDicePool(), actionFace.BattleAction.GetActionDescription(valueForDescription).LowercaseFirst());
				}
			}
			else
			{
				if(difficultyLevelData.IsTargetsReceivesCorruption)
				{
					// Format arguments are the turn threshold first and the corruption amount
					// second, matching the order the localized string expects.
					return Smart.Format(GetLocalizedString(difficultyLevelDescriptionID), turnsToStartActivatingReceiveCorruptionAmount, targetsReceiveCorruptionAmount);
				}
				else if(difficultyLevelData.IsEveryXTurnsEffect)
				{
					return difficultyLevelData.EveryXTurnsOmenData.OmenConvertedDescription();
				}
				else if(difficultyLevelData.IsEveryXActions)
				{
					var everyXActionLocalizedString = GetLocalizedString("AnomalyLevelXEveryXActionsBase");
					var corruptAmount = difficultyLevelData.EveryXActionsCorruptActionEffect.CorruptAmount;
					// The action description is capitalized and its last character dropped so it
					// can sit inside the base sentence.
					var corruptActionDescriptionWithEffectAmount = difficultyLevelData.EveryXActionsCorruptActionEffect.CorruptAction.GetActionDescription(corruptAmount).UppercaseFirst().RemoveLast();

					// The base sentence is formatted with the action text first and the trigger
					// count second. A localized space and a fixed follow-up string are then
					// appended.
					return Smart.Format(everyXActionLocalizedString, corruptActionDescriptionWithEffectAmount, difficultyLevelData.EveryXActionsTrigger) + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ReceiveCorruptionAnomalyLevelNonModified");
				}
			}

			// Stays empty unless the entry's secondary enum is the shuffle type. In that case the
			// shuffle sentence is appended after the generic description.
			var localizedDescriptionForDicePool = "";
			if(difficultyLevelData.IsSecondOnShuffleDicePoolAction)
			{
				var actionFace = difficultyLevelData.OmenLogicActionFaces.First().ActionFace;
				var valueForDescription = difficultyLevelData.UseDifferentValueForDescription ? difficultyLevelData.DifferentValueForDescription : actionFace.ActionValue;
				
				localizedDescriptionForDicePool = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetWheneverYouShuffleYourDicePool(), actionFace.BattleAction.GetActionDescription(valueForDescription).LowercaseFirst());
			}
			 
			// The space is appended even when the dice-pool text is empty, so such descriptions
			// end with a trailing space.
			return GetLocalizedString(difficultyLevelDescriptionID) + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + localizedDescriptionForDicePool;
		}

		string GetLocalizedString(string id) => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);

		private const string unlockedAmountID = "UnlockedAmount";
		/// <summary>
		/// Formats "unlocked of total". The total counts the last entry only once it has been
		/// unlocked. With 12 entries, unlocking 11 shows 11 of 11, while unlocking 5 shows 5 of 10.
		/// </summary>
		public string GetUnlockedAmountLocalized(int additionalUnlockedAmount = 0)
		{
			var data = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacterProgression;

			var unlockedAmount = -1;
			var totalAmount = -1;
			if (anomalyLevel)
			{
				unlockedAmount = data.UnlockedAnomalyLevel + additionalUnlockedAmount;
				// Length minus 1 is the last index. Reaching it reveals that entry in the total,
				// and otherwise the total stops one below it.
				if (unlockedAmount == difficultyLevelDatas.Length - 1)
				{
					totalAmount = difficultyLevelDatas.Length - 1;
				}
				else
					totalAmount = difficultyLevelDatas.Length - 2;
			}
			else
			{
				unlockedAmount = data.UnlockedAstreaLevel + additionalUnlockedAmount;
				if (unlockedAmount == difficultyLevelDatas.Length - 1)
				{
					totalAmount = difficultyLevelDatas.Length - 1;
				}
				else
					totalAmount = difficultyLevelDatas.Length - 2;
			}

			return Smart.Format(GetLocalizedString(unlockedAmountID), unlockedAmount, totalAmount);
		}

		/// <summary>
		/// Previews the count after the next unlock. A stored value of -1 means nothing is unlocked
		/// yet, so 2 is added, giving a count of 1. Otherwise 1 is added, so 3 becomes 4.
		/// </summary>
		public string GetUnlockedAmountLocalizedUnlockable()
		{
			var data = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacterProgression;

			if (anomalyLevel)
			{
				if (data.UnlockedAnomalyLevel == -1)
					return GetUnlockedAmountLocalized(2);
				else
					return GetUnlockedAmountLocalized(1);
			}
			else
			{
				if (data.UnlockedAstreaLevel == -1)
					return GetUnlockedAmountLocalized(2);
				else
					return GetUnlockedAmountLocalized(1);
			}
		}

		/// <summary>
		/// One step of the ladder. It is serialized inside the outer asset, and AllowNesting lets
		/// the NaughtyAttributes ShowIf conditions work in this nested class. ShowIf names must
		/// match member names exactly.
		/// </summary>
		[Serializable]
	    public class DifficultyLevelData
	    {
		    [SerializeField] private string difficultyLevelDescriptionID;
		    public string DifficultyLevelDescriptionID => difficultyLevelDescriptionID;

		    /// <summary>
		    /// Selects which of the fields below are used. Most queries test it through the Is
		    /// properties.
		    /// </summary>
		    public DifficultyLevelEnum DifficultyLevelEnum;

		    [SerializeField, AllowNesting] private bool useTagForDescription;
		    [SerializeField, AllowNesting, ShowIf("useTagForDescription")] private Tag tag;
		    [SerializeField, AllowNesting, ShowIf("useTagForDescription")] private bool useTagOnlyForTinting;
		    public bool UseTagForDescription => useTagForDescription;
		    public Tag Tag => tag;
		    public bool UseTagOnlyForTinting => useTagOnlyForTinting;

		    [SerializeField, AllowNesting, ShowIf("IsStartingEffect")] private bool startOfBattle;
		    [SerializeField, AllowNesting, ShowIf("IsStartingEffect")] private BattleActions.BattleAction startOfBattleBattleActionForDescription;
		    public bool IsStartingEffect => DifficultyLevelEnum == DifficultyLevelEnum.STARTINGEFFECT;
		    public BattleActions.BattleAction StartOfBattleBattleActionForDescription => startOfBattleBattleActionForDescription;
			public bool StartOfBattle => startOfBattle;

		    /// <summary>
		    /// Visible for starting-effect and every-X-turns entries. Only the starting-effect
		    /// paths read it, since every-X-turns effects come from the omen's action.
		    /// </summary>
		    [SerializeField, AllowNesting, ShowIf("ShowEffect")] private Effect effect;
		    private bool ShowEffect => IsStartingEffect || IsEveryXTurnsEffect;
		    public Effect Effect => effect;

		    [SerializeField, AllowNesting, ShowIf("IsStartingEffectAndNotVariableAmount")] private int effectAmount;
			private bool IsStartingEffectAndNotVariableAmount => IsStartingEffect && !variableAmount;
		    public int EffectAmount => effectAmount;

		    [SerializeField, AllowNesting, ShowIf("IsStartingEffect")] private bool variableAmount;
		    [SerializeField, AllowNesting, ShowIf("IsStartingEffectAndVariableAmount")] private int normalEnemyEffectAmount;
		    [SerializeField, AllowNesting, ShowIf("IsStartingEffectAndVariableAmount")] private int hardEnemyEffectAmount;
		    [SerializeField, AllowNesting, ShowIf("IsStartingEffectAndVariableAmount")] private int bossEffectAmount;
		    [SerializeField, AllowNesting, ShowIf("IsStartingEffectAndVariableAmount")] private int minionEffectAmount;
			public bool VariableAmount => variableAmount;
			private bool IsStartingEffectAndVariableAmount => IsStartingEffect && variableAmount;
		    public int NormalEnemyEffectAmount => normalEnemyEffectAmount;
		    public int HardEnemyEffectAmount => hardEnemyEffectAmount;
		    public int BossEffectAmount => bossEffectAmount;
		    public int MinionEffectAmount => minionEffectAmount;

		    /// <summary>
		    /// Whole-number percent values. The single one is used unless the per-area values are
		    /// enabled, and the outer class divides the sum by 100.
		    /// </summary>
		    [SerializeField, AllowNesting, ShowIf("showSingleIncreaseMaxCorruptionPercentage")] private int increaseMaxCorruptionPercentage;
		    [SerializeField, AllowNesting, ShowIf("IsIncreaseMaxCorruptionPercentage")] private bool increaseMaxCorruptionPercentageCustomPerArea;
		    [SerializeField, AllowNesting, ShowIf("isIncreaseMaxCorruptionPercentageAndPerArea")] private int increaseMaxCorruptionPercentageHighReef;
		    [SerializeField, AllowNesting, ShowIf("isIncreaseMaxCorruptionPercentageAndPerArea")] private int increaseMaxCorruptionPercentageHighReefBosses;
		    [SerializeField, AllowNesting, ShowIf("isIncreaseMaxCorruptionPercentageAndPerArea")] private int increaseMaxCorruptionPercentageAstropolisRuins;
		    [SerializeField, AllowNesting, ShowIf("isIncreaseMaxCorruptionPercentageAndPerArea")] private int increaseMaxCorruptionPercentageAstropolisRuinBosses;
		    [SerializeField, AllowNesting, ShowIf("isIncreaseMaxCorruptionPercentageAndPerArea")] private int increaseMaxCorruptionPercentageGroundZero;
		    [SerializeField, AllowNesting, ShowIf("isIncreaseMaxCorruptionPercentageAndPerArea")] private int increaseMaxCorruptionPercentageGroundZeroBosses;

		    public bool IsIncreaseMaxCorruptionPercentage => DifficultyLevelEnum == DifficultyLevelEnum.INCREASEMAXCORRUPTION;
		    public int IncreaseMaxCorruptionPercentage => increaseMaxCorruptionPercentage;
		    private bool showSingleIncreaseMaxCorruptionPercentage => !increaseMaxCorruptionPercentageCustomPerArea && IsIncreaseMaxCorruptionPercentage;
		    public bool IncreaseMaxCorruptionPercentageCustomPerArea => increaseMaxCorruptionPercentageCustomPerArea;
		    private bool isIncreaseMaxCorruptionPercentageAndPerArea => IsIncreaseMaxCorruptionPercentage && IncreaseMaxCorruptionPercentageCustomPerArea;

		    /// <summary>
		    /// Maps area index 0, index 1, and any other index to three value pairs, and BossBattle
		    /// picks the boss value within a pair. For example, area 1 during a boss battle returns
		    /// the second area's boss value, and area 5 falls back to the third pair.
		    /// </summary>
		    public int GetIncreaseMaxCorruptionPercentagePerArea(MapHandler mapHandler)
		    {
			    if (mapHandler.CurrentAreaIndex == 0)
			    {
				    if (mapHandler.BossBattle)
					    return increaseMaxCorruptionPercentageHighReefBosses;
				    else
					    return increaseMaxCorruptionPercentageHighReef;
			    }
			    else if (mapHandler.CurrentAreaIndex == 1)
			    {
				    if (mapHandler.BossBattle)
					    return increaseMaxCorruptionPercentageAstropolisRuinBosses;
				    else
					    return increaseMaxCorruptionPercentageAstropolisRuins;
			    }
			    else
			    {
				    if (mapHandler.BossBattle)
					    return increaseMaxCorruptionPercentageGroundZeroBosses;
				    else
					    return increaseMaxCorruptionPercentageGroundZero;
			    }
		    }

		    public bool IsModifyEnemies => DifficultyLevelEnum == DifficultyLevelEnum.MODIFYENEMIES;

		    public bool IsBrokenShrines => DifficultyLevelEnum == DifficultyLevelEnum.BROKENSHRINES;

		    public bool IsTargetsReceivesCorruption => DifficultyLevelEnum == DifficultyLevelEnum.TARGETSRECEIVECORRUPTION;

		    /// <summary>
		    /// Both oracle variants share this area and event. GetAstreasHeartAreaEnum raises the
		    /// event and then returns the area.
		    /// </summary>
		    [SerializeField, AllowNesting, ShowIf("isFightMoreThanOneCorruptedOracle")] private AreaEnum fightMoreThanOneCorruptedOracleAreaEnum;
		    [SerializeField, AllowNesting, ShowIf("isFightMoreThanOneCorruptedOracle")] private VoidEvent OnSetupMapFightMoreThanOneCorruptedOracle;
		    private bool isFightMoreThanOneCorruptedOracle => IsFightTwoCorruptedOracles || IsFightSixCorruptedOracles;
		    public bool IsFightTwoCorruptedOracles => DifficultyLevelEnum == DifficultyLevelEnum.FIGHTTWOCORRUPTEDORACLES;
		    public bool IsFightSixCorruptedOracles => DifficultyLevelEnum == DifficultyLevelEnum.FIGHTSIXCORRUPTEDORACLES;
		    public AreaEnum FightMoreThanOneCorruptedOracleAreaEnum => fightMoreThanOneCorruptedOracleAreaEnum;
		    public VoidEvent OnSetupMapFightMoreThanOneCorruptedOracleEvent => OnSetupMapFightMoreThanOneCorruptedOracle;

		    public bool IsDontRecoverHearts => DifficultyLevelEnum == DifficultyLevelEnum.DONTRECOVERHEARTS;

		    [SerializeField, AllowNesting, ShowIf("IsEveryXTurnsEffect")] private OnStartOfTurnOmenData everyXTurnsOmenData;
		    public bool IsEveryXTurnsEffect => DifficultyLevelEnum == DifficultyLevelEnum.EVERYXTURNSEFFECT;
		    public OnStartOfTurnOmenData EveryXTurnsOmenData => everyXTurnsOmenData;

		    [SerializeField, AllowNesting, ShowIf("IsEveryXActions")] private int everyXActionsTrigger;
		    [SerializeField, AllowNesting, ShowIf("IsEveryXActions")] private EveryXActionsCorruptActionEffect everyXActionsCorruptActionEffect;
		    public bool IsEveryXActions => DifficultyLevelEnum == DifficultyLevelEnum.EVERYXACTIONS;
		    public int EveryXActionsTrigger => everyXActionsTrigger;
		    public EveryXActionsCorruptActionEffect EveryXActionsCorruptActionEffect => everyXActionsCorruptActionEffect;

		    /// <summary>
		    /// Indexed by current area when actions are handed out, while descriptions read only
		    /// the first element.
		    /// </summary>
		    [SerializeField, AllowNesting, ShowIf("isStartingActionOrIsOnShuffleDicePoolAction")] private OmenLogicActionFace[] omenLogicActionFaces;
		    public bool IsStartingAction => DifficultyLevelEnum == DifficultyLevelEnum.STARTINGACTION;
		    public bool IsOnShuffleDicePoolAction => DifficultyLevelEnum == DifficultyLevelEnum.ISONSHUFFLEDICEPOOLACTION;
		    /// <summary>
		    /// Only the shuffle-dice-pool type is ever tested on the secondary enum in this class.
		    /// </summary>
		    public bool IsSecondOnShuffleDicePoolAction => SecondDifficultyLevelEnum == DifficultyLevelEnum.ISONSHUFFLEDICEPOOLACTION;
			private bool isStartingActionOrIsOnShuffleDicePoolAction => IsStartingAction || IsOnShuffleDicePoolAction || IsSecondOnShuffleDicePoolAction;

			public OmenLogicActionFace[] OmenLogicActionFaces => omenLogicActionFaces;

			[SerializeField, AllowNesting, ShowIf("isStartingActionOrIsOnShuffleDicePoolAction")] private bool useDifferentValueForDescription;
			[SerializeField, AllowNesting, ShowIf("useDifferentValueForDescription")] private int differentValueForDescription;

			public bool UseDifferentValueForDescription => useDifferentValueForDescription;
			public int DifferentValueForDescription => differentValueForDescription;

		    /// <summary>
		    /// Defaults to NONE, so an entry acts as a shuffle action a second way only when this
		    /// is set in the inspector.
		    /// </summary>
		    public DifficultyLevelEnum SecondDifficultyLevelEnum = DifficultyLevelEnum.NONE;

		    public bool IsDoubleBoss => DifficultyLevelEnum == DifficultyLevelEnum.DOUBLEBOSS;

		    public bool IsLessAccessiblesDestroy => DifficultyLevelEnum == DifficultyLevelEnum.LESSACCESSIBLEDESTROY;

		    public bool IsIncreaseCosts => DifficultyLevelEnum == DifficultyLevelEnum.INCREASECOSTS;
	    }
    }
}
