/*
 * Defines a battle action as a ScriptableObject asset. Inspector-set flags and data cover target,
 * dice logic, dispose, forge, once-per-battle, enemy logic and mod-list visibility, and are
 * exposed through read-only properties. Virtual cast and condition hooks are there for subclasses
 * to override. Text, sound and effect requests are forwarded to the attached BaseBattleActionData,
 * and most forwarders become no-ops or return empty values when it is unassigned. The base cast
 * hooks do nothing and every base condition check returns true, so concrete behaviour comes from
 * derived classes. Modded actions are filled in at runtime through SetupModdedBattleAction, which
 * renames the asset and replaces its dice logic and data.
 */
using Astrea.GameElements;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [System.Serializable, CreateAssetMenu(fileName = "Battle Action", menuName = "Data/Battle/Battle Actions/Battle Action")]
    public class BattleAction : ScriptableObject
    {
		[Header("Sprite")]
		[ShowAssetPreview(64, 64)] public Sprite BattleActionSprite;
		/// <summary>
		/// Exposes the serialized data below; it may be null, which most of the forwarding methods
		/// check before use.
		/// </summary>
		public BaseBattleActionData BaseBattleActionData => baseBattleActionData;

		[Header("Battle Action Data")]
        [SerializeField, DisplayInspector.DisplayInspector(true)] private BaseBattleActionData baseBattleActionData;

		[Header("Target")]
		[HorizontalLine(2, color: EColor.Black)]
		[SerializeField, DisplayInspector.DisplayInspector(true)] private TargetData targetData;
		public TargetData TargetData => targetData;
		public bool EnableDiceLogic => enableDiceLogic;
		[Header("Dice Action Logic")]
		[HorizontalLine(2, color: EColor.Black)]
		[SerializeField] private bool enableDiceLogic;
		/// <summary>
		/// ShowIf only hides this field in the inspector while enableDiceLogic is off; the value
		/// stays serialized, and GetDiceActionLogic returns it whatever the flag says.
		/// </summary>
		[SerializeField, ShowIf(nameof(enableDiceLogic))] protected DiceActionLogic diceActionLogic;
		public bool EnableDiceSecondActionLogic => enableDiceSecondActionLogic;
		[Header("Dice Second Action Logic")]
		[SerializeField] private bool enableDiceSecondActionLogic;
		[SerializeField, ShowIf(nameof(enableDiceSecondActionLogic))] private DiceSecondActionLogic diceSecondActionLogic;
		public DiceSecondActionLogic DiceSecondActionLogic => diceSecondActionLogic;

		[Header("Dispose")]
		[HorizontalLine(2, color: EColor.Black)]
		[SerializeField] private bool disableAutoDispose;
        [SerializeField] private bool disableAutoDisposeAsSecondAction;
		[SerializeField] private bool toDrawPoolOnDisposeAction;
		public bool DisableAutoDispose => disableAutoDispose;
		public bool DisableAutoDisposeAsSecondAction => disableAutoDisposeAsSecondAction;
		public bool ToDrawPoolOnDisposeAction => toDrawPoolOnDisposeAction;

		[Header("Once Per Battle")]
		[SerializeField] private bool oncePerBattle;
		[SerializeField, ShowIf(nameof(oncePerBattle))] private PlayerDiceInventoryData oncePerBattleDice;
		public bool OncePerBattle => oncePerBattle;
		public PlayerDiceInventoryData OncePerBattleDice => oncePerBattleDice;

		[Header("Enemy Battle Action Logic")]
		[HorizontalLine(2, color: EColor.Black)]
		[SerializeField] private bool enableEnemyLogics;
		/// <summary>
		/// Public, so Unity serializes it without SerializeField; ShowIf affects only whether the
		/// inspector displays it.
		/// </summary>
		[ShowIf(nameof(enableEnemyLogics))] public EnemyActionLogic enemyActionLogic;
		public bool EnableEnemyLogics => enableEnemyLogics;
		
		[Header("Action Casting")]
		[HorizontalLine(2, color: EColor.Black)]
		[SerializeField] protected bool cancelAutoOnDiceCastedOnRuneCasted;
		public bool CancelAutoOnDiceCastedOnRuneCasted => cancelAutoOnDiceCastedOnRuneCasted;

		[Header("Forge")]
		[SerializeField] private bool nonForgeable;
		[SerializeField] private bool dontAddUnforgeableToName;
		public bool NonForgeable => nonForgeable;
		public bool DontAddUnforgeableToName => dontAddUnforgeableToName;

		[SerializeField] private bool locked;
		[SerializeField] private bool dontAddLockedToName;
		public bool Locked => locked;
		public bool DontAddLockedToName => dontAddLockedToName;

		[Header("Timeless")]
		[SerializeField] private bool timeless;
		public bool Timeless => timeless;

		[Header("Debug")]
		[SerializeField] private bool dontShowOnDebugList;
		public bool DontShowOnDebugList => dontShowOnDebugList;

		[Header("Mods")]
		[SerializeField] private bool dontShowOnModCharacterCompanionActionsList;
		public bool DontShowOnModCharacterCompanionActionsList => dontShowOnModCharacterCompanionActionsList;

		[SerializeField] private bool dontShowOnModVirtuesActionsList;
		[SerializeField] private bool showOnModEnemiesActionsList;
		public bool DontShowOnModVirtuesActionsList => dontShowOnModVirtuesActionsList;
		public bool ShowOnModEnemiesActionsList => showOnModEnemiesActionsList;

		/// <summary>
		/// Calls BattleHandler.OnDiceCastedOrOnRuneCasted only when all four hold: it is the
		/// player's turn, the source is not an enemy, the source is not null, and
		/// cancelAutoOnDiceCastedOnRuneCasted is set. It is protected, so derived actions can reach
		/// it from their cast code.
		/// </summary>
		protected void CheckCancelAutoOnDiceCastedOnRuneCasted(GameObject source)
		{
			TurnManager turnManager = ReferenceSingleton<TurnManager>.Instance;
			if (turnManager.CurrentTurn == turnManager.PlayerTurn && !ReferenceSingleton<BattleHandler>.Instance.IsSourceEnemy(source) && source != null && cancelAutoOnDiceCastedOnRuneCasted)
			{
				ReferenceSingleton<BattleHandler>.Instance.OnDiceCastedOrOnRuneCasted();
			}
		}

		/// <summary>
		/// Delegates to the data and passes this action along, so the name can depend on it; like
		/// the other text getters below, it returns an empty string when no data is assigned.
		/// </summary>
		public string GetActionName()
		{
			if (baseBattleActionData != null)
			{
				return baseBattleActionData.GetActionName(this);
			}
			else
			{
				return "";
			}
		}

		public string GetActionNameForDescription()
		{
			if (baseBattleActionData != null)
			{
				return baseBattleActionData.GetActionNameForDescription();
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Calls the four-argument data overload with false as its last argument; what that flag
		/// means is decided inside BaseBattleActionData.
		/// </summary>
		public string GetActionDescription(int amount, int bonusAmount)
		{
			if (baseBattleActionData != null)
			{
				return baseBattleActionData.GetActionDescription(amount, bonusAmount, this, false);
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// The default of -1 is forwarded unchanged, and the data decides how to treat it.
		/// </summary>
		public string GetActionDescription(int amount = -1)
		{
			if (baseBattleActionData != null)
			{
				return baseBattleActionData.GetActionDescription(amount, this);
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Empty in the base class, as are the cast hooks below; the caller picks the overload that
		/// matches whether it has targets, an amount, or only a source.
		/// </summary>
		public virtual void BeforeActionCasted()
		{

		}

		public virtual void AreaCastTarget(List<GameObject> targets, GameObject source)
		{

		}

		public virtual void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
		{
			
		}

		public virtual void CastTarget(GameObject target, GameObject source)
		{

		}

		public virtual void CastTargetAmount(GameObject target, int amount, GameObject source)
		{
			
		}

		public virtual void CastAmount(int amount, GameObject source)
		{
			
		}
		
		public virtual void Cast(GameObject source)
		{

		}

		/// <summary>
		/// The base condition checks accept every input; overrides can narrow when a target or
		/// action may be cast.
		/// </summary>
		public virtual bool CheckCondition(GameObject target, int actionValue)
		{
			return true;
		}

		public virtual bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
		{
			return true;
		}

        public virtual bool CheckConditionToBeCasted(int actionValue)
        {
            return true;
        }

        public virtual bool CheckConditionToBeCasted(int actionValue, bool playerHand, DiceOwnerEnum diceOwnerEnum)
		{
			return true;
		}

		/// <summary>
		/// The base version ignores actionValue and returns the serialized logic, so an override
		/// can choose a logic by value.
		/// </summary>
		public virtual DiceActionLogic GetDiceActionLogic(int actionValue = -1)
		{
			return diceActionLogic;
		}

		/// <summary>
		/// Evaluated on every access, so it reflects the scene loaded at the time of the call.
		/// </summary>
		protected bool isOnBattleScene => GameScenesUtils.IsBattleScene();

		#region Sound
		/// <summary>
		/// Each sound method silently does nothing when no data is assigned.
		/// </summary>
		public void PlaySFX()
		{
			if(baseBattleActionData != null) { baseBattleActionData.PlaySFX(); }
		}
        public void PlaySecondSFX()
        {
            if (baseBattleActionData != null) { baseBattleActionData.PlaySecondSFX(); }
        }
        public void PlayLoopableSFX()
		{
			if(baseBattleActionData != null) { baseBattleActionData.PlayLoopableSFX(); }
		}

		public void StopLoopableSFX()
		{
			if(baseBattleActionData != null) { baseBattleActionData.StopLoopableSFX(); }
		}

		public void PlaySFXWithParameter(string parameter, int value = 0)
		{
			if(baseBattleActionData != null) { baseBattleActionData.PlaySFXWithParameter(parameter, value); }
		}

		public void SetSFXWithParameter(string parameter, int value, bool release = true)
		{
			if(baseBattleActionData != null) { baseBattleActionData.SetSFXWithParameter(parameter, value, release); }
		}
		#endregion Sound

		#region VFX
		/// <summary>
		/// Unlike the Spawn methods, the Get methods dereference baseBattleActionData directly, so
		/// it must be assigned before they are called.
		/// </summary>
		protected GameObject GetVFX(float storeDelay = 0)
		{
			return this.baseBattleActionData.GetVFX(storeDelay);
		}

		protected GameObject GetVFX(Vector3 position, float storeDelay = 0)
		{
			return this.baseBattleActionData.GetVFX(position, storeDelay);
		}

		protected void SpawnVFX(Vector3 position, float storeDelay = 0)
		{
			if(baseBattleActionData != null) { baseBattleActionData.SpawnVFX(position, storeDelay); }
		}

		protected void SpawnVFX(float storeDelay = 0)
		{
			if(baseBattleActionData != null) { baseBattleActionData.SpawnVFX(storeDelay); }
		}

		protected void SpawnVFXOnPlayerPosition(float storeDelay = 0)
		{
			if(baseBattleActionData != null) { baseBattleActionData.SpawnVFXOnPlayerPosition(storeDelay); }
		}

		/// <summary>
		/// Returns false when no data is assigned, so it can guard calls to GetVFX.
		/// </summary>
		protected bool IsVFXEnabled()
		{
			return baseBattleActionData != null && baseBattleActionData.IsVFXEnabled(); 
		}

		protected GameObject GetSecondVFX(float storeDelay = 0)
		{
			return this.baseBattleActionData.GetSecondVFX(storeDelay);
		}

		protected GameObject GetSecondVFX(Vector3 position, float storeDelay = 0)
		{
			return this.baseBattleActionData.GetSecondVFX(position, storeDelay);
		}
		
		protected void SpawnSecondVFX(float storeDelay = 0)
		{
			if(baseBattleActionData != null) { baseBattleActionData.SpawnSecondVFX(storeDelay); }
		}

		protected void SpawnSecondVFX(Vector3 position, float storeDelay = 0)
		{
			if(baseBattleActionData != null) { baseBattleActionData.SpawnSecondVFX(position, storeDelay); }
		}

		protected void SpawnSecondVFXOnPlayerPosition(float storeDelay = 0)
		{
			if(baseBattleActionData != null) { baseBattleActionData.SpawnSecondVFXOnPlayerPosition(storeDelay); }
		}

		protected bool IsSecondVFXEnabled()
		{
			return baseBattleActionData != null && baseBattleActionData.IsSecondVFXEnabled();
		}

		protected GameObject GetThirdVFX(float storeDelay = 0)
		{
			return this.baseBattleActionData.GetThirdVFX(storeDelay);
		}

		protected GameObject GetThirdVFX(Vector3 position, float storeDelay = 0)
		{
			return this.baseBattleActionData.GetThirdVFX(position, storeDelay);
		}

		protected bool IsThirdVFXEnabled()
		{
			return baseBattleActionData != null && baseBattleActionData.IsThirdVFXEnabled();
		}

		/// <summary>
		/// Returns Vector3.zero when no data is assigned.
		/// </summary>
		protected Vector3 GetVFXOwnerPosition(GameObject VFXOwner)
		{
			if(baseBattleActionData != null) { return baseBattleActionData.GetVFXOwnerPosition(VFXOwner); } else { return Vector3.zero; }
		}
		#endregion VFX

		#region Modded
		/// <summary>
		/// Empty hook for subclasses to override; the protected overloads below carry out the setup
		/// steps.
		/// </summary>
		public virtual void SetupModdedBattleAction() { }

		/// <summary>
		/// Sets the Unity object name, which BattleActionsList.GetBattleAction matches against. It
		/// then looks up the dice logic for the enum in ModHelper's list, builds fresh data from
		/// the description and interaction kind, and assigns the sprite. The ModHelper singleton
		/// must exist before this runs.
		/// </summary>
		protected void SetupModdedBattleAction(string battleActionName, string moddedDescription, BattleActionInteractionEnum battleActionInteractionEnum, DiceActionLogicsList.DiceActionLogicEnum diceActionLogicEnum, Sprite battleActionSprite)
		{
			name = battleActionName;

			diceActionLogic = ReferenceSingleton<ModHelper>.Instance.DiceActionLogicsList.GetDiceActionLogic(diceActionLogicEnum);

			BaseBattleActionData tempBaseBattleActionData = new BaseBattleActionData();
			tempBaseBattleActionData.SetupModdedBaseBattleActionData(moddedDescription, battleActionInteractionEnum);
			SetBaseBattleActionData(tempBaseBattleActionData);
			BattleActionSprite = battleActionSprite;
		}

		/// <summary>
		/// Same steps as the overload above, except the given data object is stored as passed
		/// instead of being built here.
		/// </summary>
		protected void SetupModdedBattleAction(string battleActionName, BaseBattleActionData baseBattleActionData, DiceActionLogicsList.DiceActionLogicEnum diceActionLogicEnum, Sprite battleActionSprite)
		{
			name = battleActionName;

			diceActionLogic = ReferenceSingleton<ModHelper>.Instance.DiceActionLogicsList.GetDiceActionLogic(diceActionLogicEnum);

			SetBaseBattleActionData(baseBattleActionData);
			BattleActionSprite = battleActionSprite;
		}

		private void SetBaseBattleActionData(BaseBattleActionData baseBattleActionData)
		{
			this.baseBattleActionData = baseBattleActionData;
		}
		#endregion Modded
	}
}
