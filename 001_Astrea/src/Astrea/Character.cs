/*
 * Defines a per-character data asset that the Unity editor creates from the Data/Characters menu
 * and that game code reads through read-only properties. Most settings are a private serialized
 * field paired with a getter. Many also have a bool whose only role here is to show or hide
 * related fields in the inspector through NaughtyAttributes, so code reading the data has to test
 * those bools itself. Localized text is looked up by key on every property read. Progression
 * queries are forwarded to the linked CharacterProgression asset, with this character passed in.
 */
using System.Collections.Generic;
using DG.Tweening;
using Febucci.UI;
using NaughtyAttributes;
using Newtonsoft.Json;
using Rewired;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Astrea {
    [CreateAssetMenu(fileName = "Character", menuName = "Data/Characters/Character")]
    public class Character : ScriptableObject {
		/// <summary>
		/// When true, the inspector hides the race and planet names, the stats, the sprite toggle
		/// and the linked omen, companion, rune, dice, progression, achievement and joystick
		/// fields. Hidden values stay serialized and their getters still return them.
		/// </summary>
		[SerializeField]
		private bool characterEnum;
		public bool CharacterEnum => characterEnum;

		[Header("Lore")]
		public string CharacterName;  
        [HideIf(nameof(characterEnum))]
		public string CharacterRaceName; 
		[HideIf(nameof(characterEnum))]
		public string CharacterPlanetName; 

        /// <summary>
        /// Keys are built from CharacterName: for "Abc" the name key is "Abc_N" and the title key
        /// is "AbcTitle". Race and planet names are used as keys exactly as typed.
        /// </summary>
        public string LocalizedCharacterName => GetLocalizedString(CharacterName + "_N"); 
		public string LocalizedCharacterRaceName => GetLocalizedString(CharacterRaceName); 
		public string LocalizedCharacterPlanetName => GetLocalizedString(CharacterPlanetName); 
		public string LocalizedTitle => GetLocalizedString(CharacterName + "Title"); 
		public string LocalizedProfession => GetLocalizedString(CharacterName + "Profession"); 
		public string LocalizedAstrarium => GetLocalizedString(CharacterName + "Astrarium"); 
		public string LocalizedLore => GetLocalizedString(CharacterName + "Lore"); 

		/// <summary>
		/// Nothing is cached, so each property read repeats this lookup and needs the
		/// LocalizationManager singleton to be reachable at that moment.
		/// </summary>
		private string GetLocalizedString(string id) => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);
				
		[Header("Stats")]
		[HorizontalLine(2f)]
		[HideIf(nameof(characterEnum))]
		public int StartingHearts;

		/// <summary>
		/// The 0 initializer only seeds newly created assets, as with the two counts below; values
		/// saved in an asset replace it.
		/// </summary>
		[SerializeField]
		[HideIf(nameof(characterEnum))]
		private int complexity = 0;
		public int Complexity => complexity;

		[SerializeField] 
		[HideIf(nameof(characterEnum))]
		private int defaultDrawDiceAmount = 0;
		public int DefaultDrawDiceAmount => defaultDrawDiceAmount;

		[SerializeField]
		[HideIf(nameof(characterEnum))]
		private int startingCompanionsAmount = 0;
		public int StartingCompanionsAmount => startingCompanionsAmount;

		[Header("Starting Effects or Prefabs")]
		[HorizontalLine(2f)]
		[SerializeField] 
		private StartingEffect[] startingEffects;
		public StartingEffect[] StartingEffects => startingEffects;
		/// <summary>
		/// Turning this flag off only hides startingPrefab in the inspector and does not clear it,
		/// so StartingPrefab can be non-null while EnableStartingPrefab is false. The units misc
		/// data toggle below works the same way.
		/// </summary>
		[SerializeField]
		private bool enableStartingPrefab;
		public bool EnableStartingPrefab => enableStartingPrefab;
		[SerializeField]
		[ShowIf(nameof(enableStartingPrefab))]
		private GameObject startingPrefab;
		public GameObject StartingPrefab => startingPrefab;

		[Header("Animation Data")]
		[HorizontalLine(2f)]
		[SerializeField]
		private AnimationData animationData;
		public AnimationData AnimationData => animationData;

		[Header("Units Misc Data")]
		[SerializeField]
		private bool enableUnitsMiscData;
		public bool EnableUnitsMiscData => enableUnitsMiscData;
		[SerializeField]
		[ShowIf(nameof(enableUnitsMiscData))]
		private UnitsMiscData unitsMiscData;
		public UnitsMiscData UnitsMiscData => unitsMiscData;

		/// <summary>
		/// The toggle is hidden when characterEnum is true, but its saved value still decides which
		/// sprite fields the inspector shows.
		/// </summary>
		[Header("HUD/UI Sprites")]
		[Space(10)]
		[HorizontalLine(2f)]
		[SerializeField]
		[HideIf(nameof(characterEnum))]
		private bool enableSprite;
		public bool EnableSprite => enableSprite;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private Sprite clanIconSprite;
		public Sprite ClanIconSprite => clanIconSprite;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private Sprite clanIconAstreaHeartReachedSprite;
		public Sprite ClanIconAstreaHeartReachedSprite => clanIconAstreaHeartReachedSprite;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private Sprite clanIconAstreaHeartReachedGlowSprite;
		public Sprite ClanIconAstreaHeartReachedGlowSprite => clanIconAstreaHeartReachedGlowSprite;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private Sprite clanIconAstreaDefeatedSprite;
		public Sprite ClanIconAstreaDefeatedSprite => clanIconAstreaDefeatedSprite;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private Sprite clanIconAstreaDefeatedGlowSprite;
		public Sprite ClanIconAstreaDefeatedGlowSprite => clanIconAstreaDefeatedGlowSprite;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private Vector2 clanIconGlowSpritePosition;
		public Vector2 ClanIconGlowSpritePosition => clanIconGlowSpritePosition;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private Vector2 clanIconGlowSpritePositionCharSelectScreen;
		public Vector2 ClanIconGlowSpritePositionCharSelectScreen => clanIconGlowSpritePositionCharSelectScreen;
		/// <summary>
		/// Only one glow size is stored, while separate glow positions are kept for the HUD and the
		/// character selection screen. The size defaults to 106 for new assets.
		/// </summary>
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private float clanIconGlowSpriteSize = 106;
		public float ClanIconGlowSpriteSize => clanIconGlowSpriteSize;

		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private Sprite avatarSprite;
		public Sprite AvatarSprite => avatarSprite;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private Sprite astrariumSprite;
		public Sprite AstrariumSprite => astrariumSprite;
		/// <summary>
		/// This flag has no public getter and only controls inspector visibility, so
		/// AstrariumSpritePositionAdjustment returns the stored vector whatever the flag says.
		/// </summary>
		[SerializeField]
		private bool enableAstrariumSpritePositionAdjustment;
		[SerializeField]
		[ShowIf(nameof(enableAstrariumSpritePositionAdjustment))]
		private Vector3 astrariumSpritePositionAdjustment;
		public Vector3 AstrariumSpritePositionAdjustment => astrariumSpritePositionAdjustment;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private Sprite planetSprite;
		public Sprite PlanetSprite => planetSprite;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private bool enablePlanetSpriteRotation;
		public bool EnablePlanetSpriteRotation => enablePlanetSpriteRotation;
		/// <summary>
		/// The rotation field's visibility follows enablePlanetSpriteRotation rather than
		/// enableSprite.
		/// </summary>
		[SerializeField]
		[ShowIf(nameof(enablePlanetSpriteRotation))]
		private float planetSpriteRotation;
		public float PlanetSpriteRotation => planetSpriteRotation;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private Sprite planetMistSprite;
		public Sprite PlanetMistSprite => planetMistSprite;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private bool enablePlanetMistSpritePositionAdjustment;
		public bool EnablePlanetMistSpritePositionAdjustment => enablePlanetMistSpritePositionAdjustment;
		[SerializeField]
		[ShowIf(nameof(enablePlanetMistSpritePositionAdjustment))]
		private Vector2 planetMistSpritePositionAdjustment;
		public Vector2 PlanetMistSpritePositionAdjustment => planetMistSpritePositionAdjustment;
		/// <summary>
		/// The custom shadow toggle is not tied to enableSprite, so the shadow sprite, its offset
		/// and its rotation can be edited on their own.
		/// </summary>
		[SerializeField]
		private bool enableCustomPlanetShadow;
		public bool EnableCustomPlanetShadow => enableCustomPlanetShadow;
		[SerializeField]
		[ShowIf(nameof(enableCustomPlanetShadow))]
		private Sprite planetShadow;
		public Sprite PlanetShadow => planetShadow;
		[SerializeField]
		[ShowIf(nameof(enableCustomPlanetShadow))]
		private Vector2 planetShadowSpritePositionAdjustment;
		public Vector2 PlanetShadowSpritePositionAdjustment => planetShadowSpritePositionAdjustment;
		[SerializeField]
		[ShowIf(nameof(enableCustomPlanetShadow))]
		private float planetShadowSpriteRotation;
		public float PlanetShadowSpriteRotation => planetShadowSpriteRotation;
		[SerializeField]
		[ShowIf(nameof(enableSprite))]
		private bool enablePlanetAurora;
		public bool EnablePlanetAurora => enablePlanetAurora;

		/// <summary>
		/// Two independent offsets are kept, one for a position and one for a transform. Each has
		/// its own toggle, and both toggles default to off.
		/// </summary>
		[Space(10)]
		[Header("Dialogue Box")]
		[HorizontalLine(2f)]
		[SerializeField]
		private bool enableDialogueBoxPositionAdjustment = false;
		[SerializeField]
		[ShowIf(nameof(enableDialogueBoxPositionAdjustment))]
		private Vector3 dialogueBoxPositionAdjustment;
		public bool EnableDialogueBoxPositionAdjustment => enableDialogueBoxPositionAdjustment;
		public Vector3 DialogueBoxPositionAdjustment => dialogueBoxPositionAdjustment;
		[SerializeField]
		private bool enableDialogueBoxPositionAdjustmentTransform = false;
		[SerializeField]
		[ShowIf(nameof(enableDialogueBoxPositionAdjustmentTransform))]
		private Vector3 dialogueBoxPositionAdjustmentTransform;
		public bool EnableDialogueBoxPositionAdjustmentTransform => enableDialogueBoxPositionAdjustmentTransform;
		public Vector3 DialogueBoxPositionAdjustmentTransform => dialogueBoxPositionAdjustmentTransform;

		[Space(10)]
		[Header("Character Selection Screen")]
		[HorizontalLine(2f)]
		[SerializeField]
		private Vector2 spinePositionOffset;
		public Vector2 SpinePositionOffset => spinePositionOffset;
		/// <summary>
		/// New assets start with a uniform 0.7 scale.
		/// </summary>
		[SerializeField]
		private Vector3 spineFinalScale = new Vector3(0.7f, 0.7f, 0.7f);
		public Vector3 SpineFinalScale => spineFinalScale;

		[SerializeField]
		private bool enableCharSelectionAstrariumPrefab;
		public bool EnableCharSelectionAstrariumPrefab => enableCharSelectionAstrariumPrefab;
		[SerializeField]
		[ShowIf(nameof(enableCharSelectionAstrariumPrefab))]
		private GameObject charSelectionAstrariumPrefab;
		public GameObject CharSelectionAstrariumPrefab => charSelectionAstrariumPrefab;

		[Space(10)]
		[HorizontalLine(2f)]
		[Header("SFX")]
		[SerializeField]
		private CharacterSFXData characterSFXData;
		public CharacterSFXData CharacterSFXData => characterSFXData;

		/// <summary>
		/// The linked sections below are public references to separate ScriptableObject assets,
		/// assigned in the inspector.
		/// </summary>
		[Space(10)]
		[HorizontalLine(2f)]
		[Header("Omen")]
		[HideIf(nameof(characterEnum))]
		public CharacterOmens CharacterOmens;
        
		[Header("Companion")]
		[HideIf(nameof(characterEnum))]
		public CharacterCompanions CharacterCompanions;
        
		[Header("Rune")]
		[HideIf(nameof(characterEnum))]
		public CharacterRunes CharacterRunes;
        
		[Header("Dice")]
		[HideIf(nameof(characterEnum))]
		public CharacterDice CharacterDice;
        
		[Header("Character Progression")]
        [HideIf(nameof(characterEnum))]
		public CharacterProgression CharacterProgression;

		[Header("Achivements")]
        [HideIf(nameof(characterEnum))]
		public CharacterAchievement CharacterAchievement;

		[Space(10)]
		[HorizontalLine(2f)]
		[Header("Character Detail Joystick Input")]
		[HideIf(nameof(characterEnum))]
		public bool EnableUnitDetailJoystickInput;
		/// <summary>
		/// Shown only while EnableUnitDetailJoystickInput is true, which is itself hidden when
		/// characterEnum is true.
		/// </summary>
		[ShowIf(nameof(EnableUnitDetailJoystickInput))]
		public UnitDetailJoystickInput UnitDetailJoystickInput;
        
        /// <summary>
        /// The level is computed by CharacterProgression from this asset. If CharacterProgression
        /// is unassigned, this method and every forwarder below throw NullReferenceException.
        /// </summary>
        public int GetCharacterLevel() => CharacterProgression.GetCharacterLevel(this);

        /// <summary>
        /// Level 0 counts as locked and any level of 1 or more unlocks; for example, level 1 gives
        /// 1 &gt; 0, which is true.
        /// </summary>
        public bool IsStartingStarBlessingAndDiceUnlocked() => GetCharacterLevel() > 0;

        /// <summary>
        /// These two forwarders pass a level rather than this character, so the XP figures are
        /// requested by level alone.
        /// </summary>
        public int GetCharacterCurrentLevelXP(int characterLevel) => CharacterProgression.GetCharacterCurrentLevelXP(characterLevel);
        public int GetCharacterNextLevelXP(int characterLevel) => CharacterProgression.GetCharacterNextLevelXP(characterLevel);
        public List<DiceFace> GetLockedDiceFaces() => CharacterProgression.GetLockedDiceFaces(this);
        public List<string> GetLockedDiceNames() => CharacterProgression.GetLockedDiceNames(this);
        public List<OmenData> GetLockedOmenDatas() => CharacterProgression.GetLockedOmenDatas(this);
        public float GetCharacterNonNeutralPercentage() => CharacterProgression.GetCharacterNonNeutralPercentage(this);
        /// <summary>
        /// Hands this character to CharacterProgression and returns nothing, so any effect happens
        /// inside that asset.
        /// </summary>
        public void SetCharacterPercentageProgression() => CharacterProgression.SetCharacterPercentageProgression(this);
	}
}
