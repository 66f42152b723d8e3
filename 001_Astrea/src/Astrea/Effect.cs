/*
 * Base asset for battle effects, holding an effect's icon, color, localization keys, limits, tags,
 * sound events and visual-effect spawn settings, with virtual hooks for subclasses. A description
 * looks up a key in the localization manager. It then either formats the amount in with
 * SmartFormat or, when no amount is given, formats a sentinel number and swaps it for the
 * localized X. An optional turn-based decrease sentence is added at the end. The lifecycle and
 * activation hooks here are empty or return -1. Looping visuals spawned by InitializeVFX are
 * registered with the shared VFX handler under the owner and this asset, and RemoveConstantVFX
 * takes them back by that same pair.
 */
using DG.Tweening;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using Object = UnityEngine.Object;

namespace Astrea
{
    [CreateAssetMenu(fileName = "Effect", menuName = "Data/Battle/Effects/Effect")]
    public class Effect : VFXSpawner
    {
        [Header("Effect Sprite")]
        [HorizontalLine(2f, EColor.Black)]
        [ShowAssetPreview(64, 64)]
        public Sprite EffectSprite;

        /// <summary>
        /// Only picks which color field the inspector shows: the ColorReference when true, the
        /// plain EffectColor otherwise. Both fields stay public and readable from code either way.
        /// </summary>
        [SerializeField]
        private bool enableColorReference;

        [ShowIf("enableColorReference")]
        [AllowNesting]
        public ColorReference EffectColorReference;

        [HideIf("enableColorReference")]
        [AllowNesting]
        public Color EffectColor = Color.white;

        public bool ApplyColorToActionIcon;

        /// <summary>
        /// Base localization key: GetEffectName appends "_N" and GetLocalizedDescription appends
        /// "_D", unless the matching custom key is enabled.
        /// </summary>
        [SerializeField]
        protected string EffectID;

        [SerializeField]
        private string[] effectDifferentConjugationID;

        /// <summary>
        /// When true, customEffectDescriptionID is used as the whole description key in place of
        /// EffectID + "_D".
        /// </summary>
        [SerializeField]
        protected bool enableCustomEffectDescriptionID;
        [ShowIf("enableCustomEffectDescriptionID")]
        [AllowNesting]
        [SerializeField]
        protected string customEffectDescriptionID;
        
        /// <summary>
        /// Chooses the turn phrase that AppendedDescription puts before the decrease sentence; in
        /// this class only ENDOFPLAYERTURN and STARTOFYOURTURN add text, while NONE and CUSTOM add
        /// nothing.
        /// </summary>
        public enum AppendDecreaseEffectDescription
        {
	        NONE,
	        ENDOFPLAYERTURN,
	        STARTOFYOURTURN,
	        CUSTOM
        }

        [SerializeField]
        private AppendDecreaseEffectDescription appendDecreaseEffectDescription;

        /// <summary>
        /// Switches the appended decrease sentence from the plain decrease wording to the
        /// decrease-by-half wording.
        /// </summary>
        [SerializeField]
        private bool decreaseByHalfEffectDescription;

        /// <summary>
        /// When true, customActionIDNameForDescription is used as the whole name key, with no "_N"
        /// suffix added.
        /// </summary>
        [SerializeField]
        private bool enableCustomActionIDNameForDescription;
        [ShowIf("enableCustomActionIDNameForDescription")]
        [SerializeField]
        private string customActionIDNameForDescription;

        [Header("Effect Value")]
        [SerializeField]
        private int maxEffectAmount;

        [SerializeField]
        protected bool hideEffectValue;

        [Header("Hollow Skin and Protection")]
        [SerializeField]
        private ProtectionHollowSkinEnum negatableByEffectEnum;

        [Header("Tags")]
        [SerializeField]
        private Effect[] extraEffects;
        [SerializeField]
        private Tag[] tags;

        /// <summary>
        /// Starts as an empty array rather than null, so the property returns an empty array on a
        /// new instance.
        /// </summary>
        [SerializeField]
        private ActionFaceForDescription[] actionFaceForDescriptions = new ActionFaceForDescription[0];

        /// <summary>
        /// Each enable flag gates its play method below, except that PlayGainEffectSFX does not
        /// read enableGainEffectSFX; that flag is exposed through EnableGainEffectSFX.
        /// </summary>
        [Header("SFX")]
        [SerializeField]
        private bool enableGainEffectSFX;
        [ShowIf("enableGainEffectSFX")]
        [SerializeField]
        private EventReference gainEffectSFX;
        [SerializeField]
        private bool disableGainEffectSFX;
        [SerializeField]
        private bool enableEffectActivationSFX;
        [ShowIf("enableEffectActivationSFX")]
        [SerializeField]
        private EventReference effectActivationSFX;
        [SerializeField]
        private bool enableSecondEffectActivationSFX;
        [ShowIf("enableSecondEffectActivationSFX")]
        [SerializeField]
        private EventReference secondEffectActivationSFX;
        [SerializeField]
        private bool enableLoopableSFX;
        [ShowIf("enableLoopableSFX")]
        [SerializeField]
        private EventReference loopableSFX;
        /// <summary>
        /// Handle for the loopable sound, passed by ref to SFXHandler so that playing and stopping
        /// act on the same instance; it lives on the asset, not per owner.
        /// </summary>
        private EventInstance loopableEventInstance;

        /// <summary>
        /// InitializeVFX checks initializeVFXSpawn, then
        /// initializeVFXSpawnLoopingAndStoreOnRemoval, then
        /// initializeVFXSpawnAndVFXLoopingStoreOnRemoval, so only the first true flag of the three
        /// is used.
        /// </summary>
        [Header("Initialize VFX Spawn")]
        [SerializeField]
        private bool initializeVFXSpawn;
        /// <summary>
        /// Delays the one-shot initialize spawn and PlayGainEffectSFX; looping spawns use
        /// loopingVFXSpawnDelay instead.
        /// </summary>
        [SerializeField]
        private bool enableInitializedVFXSpawnDelay;
        [ShowIf("enableInitializedVFXSpawnDelay")]
        [SerializeField]
        private float initializedVFXSpawnDelay;
        /// <summary>
        /// Lets the delayed one-shot spawn run at once while the current game state is the
        /// battle-initialization state.
        /// </summary>
        [ShowIf("enableInitializedVFXSpawnDelay")]
        [SerializeField]
        private bool ignoreInitializedVFXSpawnDelayOnInitializeGameState;
        /// <summary>
        /// When true, EffectIncreasedSpawnVFX replays the one-shot initialize spawn, without its
        /// delay, on each increase.
        /// </summary>
        [SerializeField]
        private bool effectIncreasedUseInitializeSpawnVFX;

        /// <summary>
        /// Spawns the one-shot first VFX and also keeps the second VFX looping until
        /// RemoveConstantVFX pools it.
        /// </summary>
        [Header("Initialize VFX Spawn and VFX Looping")]
        [SerializeField]
        private bool initializeVFXSpawnAndVFXLoopingStoreOnRemoval;

        /// <summary>
        /// Keeps the first VFX looping on the owner until RemoveConstantVFX pools it.
        /// </summary>
        [Header("Initialize VFX Spawn Looping")]
        [SerializeField]
        private bool initializeVFXSpawnLoopingAndStoreOnRemoval;
        [SerializeField]
        private bool enableLoopingVFXSpawnDelay;
        [ShowIf("enableLoopingVFXSpawnDelay")]
        [SerializeField]
        private float loopingVFXSpawnDelay;

        [Header("Mods")]
        [SerializeField]
        private bool showOnModSentinelEffectsList;

        [Header("Debug")]
        [SerializeField]
        private bool mute;

        /// <summary>
        /// NonSerialized keeps this runtime reference out of the saved asset.
        /// </summary>
        [System.NonSerialized]
        protected GameObject constantVFXGameObject;

        public bool EnableColorReference => enableColorReference;
        public string[] EffectDifferentConjugationID => effectDifferentConjugationID;
        public int MaxEffectAmount => maxEffectAmount;
        public bool HideEffectValue => hideEffectValue;
        public ProtectionHollowSkinEnum NegatableByEffectEnum => negatableByEffectEnum;
        public Effect[] ExtraEffects => extraEffects;
        public Tag[] Tags => tags;
        
        public ActionFaceForDescription[] ActionFaceForDescriptions => actionFaceForDescriptions;

        public bool EnableGainEffectSFX => enableGainEffectSFX;

        public bool DisableGainEffectSFX => disableGainEffectSFX;

        public bool ShowOnModSentinelEffectsList => showOnModSentinelEffectsList;

        public bool Mute => mute;

        /// <summary>
        /// Evaluated on each read, not cached.
        /// </summary>
        protected bool isOnBattleScene => GameScenesUtils.IsBattleScene();
        /// <summary>
        /// Resolved through the singleton on each access; some methods below call the singleton
        /// directly, which reaches the same instance.
        /// </summary>
        protected LocalizationManager localizationManager => ReferenceSingleton<LocalizationManager>.Instance;

        /// <summary>
        /// Example: with EffectID "Poison" and no custom key, the lookup key is "Poison_N".
        /// </summary>
        public virtual string GetEffectName()
        {
            string effectIDString = "";
            if(enableCustomActionIDNameForDescription)
                effectIDString = customActionIDNameForDescription;
            else
                effectIDString = EffectID + "_N";
            return localizationManager.GetLocalizedString(effectIDString);
        }

        /// <summary>
        /// An amount equal to EffectsValues.NO_VALUE or -1 takes the X path, so the text shows the
        /// localized X instead of a number; any other amount is formatted in directly. The appended
        /// decrease sentence is added in both cases.
        /// </summary>
        public virtual string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
	        string description = "";
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                description = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(), amount, effectOwner);
            }
            else
            {
                description = GetEffectDescriptionWithAmount(amount, effectOwner);
            }

            return description + AppendedDescription();
        }

        protected virtual string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner = null)
        {
	        // Only text containing a "{0" placeholder is formatted; other text is returned
	        // unchanged, and this base version does not use the amount or owner.
	        if (localizedDescription.Contains("{0"))
	        {
		        // Formatting the sentinel and then replacing its digits keeps the rest of the
		        // SmartFormat result intact. For example, "Deal {0} damage" becomes "Deal 9999999
		        // damage", then "Deal " + localized X + " damage".
		        localizedDescription = Smart.Format(localizedDescription, GetNumberToReplaceWithX());
		        localizedDescription = FormattedDescriptionReplacedWithX(localizedDescription);
	        }

	        return localizedDescription;
        }

        /// <summary>
        /// Sentinel that FormattedDescriptionReplacedWithX finds by its decimal string "9999999".
        /// Any other occurrence of those digits in the text is replaced too. If a placeholder's
        /// format writes the number differently, for example with group separators, the digits do
        /// not match and the number stays.
        /// </summary>
        protected int GetNumberToReplaceWithX()
        {
	        return 9999999;
        }

        /// <summary>
        /// Overloads for descriptions with two to four arguments; an argument meant to read as X
        /// must be passed as GetNumberToReplaceWithX().
        /// </summary>
        protected string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, object firstArgument, object secondArgument)
        {
	        localizedDescription = Smart.Format(localizedDescription, firstArgument, secondArgument);
	        return FormattedDescriptionReplacedWithX(localizedDescription);
        }

        protected string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, object firstArgument, object secondArgument, object thirdArgument)
        {
	        localizedDescription = Smart.Format(localizedDescription, firstArgument, secondArgument, thirdArgument);
	        return FormattedDescriptionReplacedWithX(localizedDescription);
        }

        protected string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, object firstArgument, object secondArgument, object thirdArgument, object fourthArgument)
        {
	        localizedDescription = Smart.Format(localizedDescription, firstArgument, secondArgument, thirdArgument, fourthArgument);
	        return FormattedDescriptionReplacedWithX(localizedDescription);
        }

        protected string FormattedDescriptionReplacedWithX(string localizedDescription)
        {
	        return localizedDescription.Replace(GetNumberToReplaceWithX().ToString(), ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX());
        }

        /// <summary>
        /// Formats the amount into the first placeholder; for example, amount 3 turns "Gain {0}
        /// shield" into "Gain 3 shield".
        /// </summary>
        protected virtual string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
	        return Smart.Format(GetLocalizedDescription(), amount);
        }

        /// <summary>
        /// Public entry to the protected virtual lookup, so a subclass override of
        /// GetLocalizedDescription also applies to outside callers.
        /// </summary>
        public string GetLocalizedDescriptionExternal()
        {
	        return GetLocalizedDescription();
        }

        protected virtual string GetLocalizedDescription()
        {
	        string effectIDString = "";
	        if(enableCustomEffectDescriptionID)
		        effectIDString = customEffectDescriptionID;
	        else
		        effectIDString = EffectID + "_D";

	        return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(effectIDString);
        }

        /// <summary>
        /// The result starts with a newline so the decrease sentence sits on its own line after the
        /// main description; for example, ENDOFPLAYERTURN gives newline + end-of-turn phrase +
        /// decrease text.
        /// </summary>
        protected virtual string AppendedDescription()
        {
	        if (appendDecreaseEffectDescription == AppendDecreaseEffectDescription.ENDOFPLAYERTURN)
	        {
		        return "\n" + DecreaseEffectLocalizedDescription(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAtTheEndOfYourTurn(true));
	        }
	        if (appendDecreaseEffectDescription == AppendDecreaseEffectDescription.STARTOFYOURTURN)
	        {
		        return "\n" + DecreaseEffectLocalizedDescription(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAtTheStartOfYourTurn(true));
	        }

	        return "";
        }

        /// <summary>
        /// The decrease text gets a lowercase first letter because it continues the turn phrase in
        /// one sentence; both lookups are given this asset.
        /// </summary>
        protected string DecreaseEffectLocalizedDescription(string initialLocalizedText)
        {
	        string localizedDecreaseEffectDescription = "";
	        if (decreaseByHalfEffectDescription)
	        {
		        localizedDecreaseEffectDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDecreaseEffectDecreaseByHalf(this).LowercaseFirst();
	        }
	        else
	        {
		        localizedDecreaseEffectDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDecreaseEffect(this).LowercaseFirst();
	        }

	        return initialLocalizedText + localizedDecreaseEffectDescription;
        }

        /// <summary>
        /// Empty hook; subclasses override it to act when the effect is first applied.
        /// </summary>
        public virtual void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
	        
        }

        public virtual void InitializeCompendium(int effectAmount, GameObject effectOwner)
        {
	        
        }

        /// <summary>
        /// Looping modes register their spawned instance with the VFX handler so that
        /// RemoveConstantVFX can find it later; delayed spawns run through InvokeAlternatives on
        /// the shared coroutine handler.
        /// </summary>
        public void InitializeVFX(GameObject effectOwner, bool gainingEffectVFXAndSFX)
        {
	        if (initializeVFXSpawn) InitializeVFXSpawn(effectOwner, gainingEffectVFXAndSFX);
	        else if (initializeVFXSpawnLoopingAndStoreOnRemoval)
	        {
		        // The looping mode spawns nothing when the first VFX is disabled.
		        if(IsVFXEnabled())
		        {
					if(enableLoopingVFXSpawnDelay)
						InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, loopingVFXSpawnDelay, () =>
						{
							SpawnInitializeVFXLooping(effectOwner, true);
						});
					else
						SpawnInitializeVFXLooping(effectOwner, true);
		        } 
	        }
	        else if (initializeVFXSpawnAndVFXLoopingStoreOnRemoval) 
	        {
		        // In the mixed mode, the one-shot spawn follows its own delay settings, while the
		        // looping second VFX checks IsSecondVFXEnabled and uses loopingVFXSpawnDelay.
		        InitializeVFXSpawn(effectOwner, gainingEffectVFXAndSFX);
		        if (IsSecondVFXEnabled()) 
		        {
			        if (enableLoopingVFXSpawnDelay) InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, loopingVFXSpawnDelay, () => 
			        { 
				        SpawnInitializeVFXLooping(effectOwner, false);
			        });
			        else SpawnInitializeVFXLooping(effectOwner, false);
		        }
	        }
        }

        private void InitializeVFXSpawn(GameObject effectOwner, bool gainingEffectVFXAndSFX)
        { 
	        if (enableInitializedVFXSpawnDelay) 
	        {
		        if (ignoreInitializedVFXSpawnDelayOnInitializeGameState && ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.InitializeBattleState)
		        {
			        SpawnInitializeVFX(effectOwner, gainingEffectVFXAndSFX);
		        }
		        else
		        {
			        InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, initializedVFXSpawnDelay, () =>
			        {
				        SpawnInitializeVFX(effectOwner, gainingEffectVFXAndSFX);
			        });
		        }
	        }
	        else
	        {
		        SpawnInitializeVFX(effectOwner, gainingEffectVFXAndSFX);
	        }
        }

        private void SpawnInitializeVFX(GameObject effectOwner, bool gainingEffectVFXAndSFX)
        {
	        // When the caller does not want gain visuals nothing spawns, including when the call
	        // comes after a delay.
	        if (!gainingEffectVFXAndSFX)
	        {
		        return;
	        }

	        SpawnVFX(GetVFXOwnerPosition(effectOwner), 5f);
        }

        private void SpawnInitializeVFXLooping(GameObject effectOwner, bool firstVFX)
        {
	        GameObject vfxGameObject = null;
	        if (firstVFX)
	        {
		        vfxGameObject = GetVFX(GetVFXOwnerPosition(effectOwner));
	        } 
	        else 
	        {
		        vfxGameObject = GetSecondVFX(GetVFXOwnerPosition(effectOwner));
	        }

	        // Registers the instance under the owner and this asset, which is the pair
	        // RemoveConstantVFX looks up, and then turns its particle emission on.
	        ReferenceSingleton<GalreNia.VFXHandler>.Instance.AddToVFXHolders(new GalreNia.VFXHolder(effectOwner, this, vfxGameObject));
	        vfxGameObject.GetComponent<ParticleEmissionController>().SetActive(true);
        }

        public virtual void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
	        
        }

        public void EffectIncreasedSpawnVFX(GameObject effectOwner, bool gainingEffectVFXAndSFX)
        {
	        if (effectIncreasedUseInitializeSpawnVFX)
	        {
		        SpawnInitializeVFX(effectOwner, gainingEffectVFXAndSFX);
	        }
        }

        public virtual void EffectDecreased(int effectAmount, GameObject effectOwner)
        {
	        
        }

        /// <summary>
        /// The activation hooks return -1 in this class; the subclasses shown return the amount
        /// they were given.
        /// </summary>
        public virtual int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
			return -1;
        }

        public virtual int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
        {
	        return -1;
        }

        public virtual int ActivateEffectWithPurifyAmountAndSource(int effectAmount, GameObject effectOwner, int purifyAmount, GameObject source)
        {
	        return -1;
        }

        public virtual int ActivateEffectWithCorruptAmountAndSource(int effectAmount, GameObject effectOwner, int corruptAmount, GameObject source)
        {
	        return -1;
        }

        public virtual int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
	        return -1;
        }

        public virtual int ActivateEffectWithSpecificDice(int effectAmount, GameObject effectOwner, Dice dice)
        {
	        return -1;
        }

        /// <summary>
        /// Removal and end-of-battle removal both take back any stored looping VFX; an override
        /// that skips the base call leaves that instance registered.
        /// </summary>
        public virtual void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
			RemoveConstantVFX(effectOwner);
        }

        public virtual void OnRemoveEffectEndOfBattle(int effectAmount, GameObject effectOwner)
        {
	        RemoveConstantVFX(effectOwner);
        }

        /// <summary>
        /// Only the two store-on-removal modes register an instance, so other modes skip the
        /// lookup. A found instance has emission turned off and goes to the pool with 4f, and a
        /// missing entry is ignored.
        /// </summary>
        public void RemoveConstantVFX(GameObject effectOwner)
        {
	        if (initializeVFXSpawnLoopingAndStoreOnRemoval || initializeVFXSpawnAndVFXLoopingStoreOnRemoval)
	        {
				GalreNia.VFXHolder vfxInstance = ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, this);
		        if (vfxInstance != null)
		        {
			        GameObject vfxGameObjectToDestroy = vfxInstance.VFXInstance;
			        vfxGameObjectToDestroy.GetComponent<ParticleEmissionController>().SetActive(false);

			        ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfxGameObjectToDestroy, 4f);
		        }
			}
		}

        public void SpawnEffectSecondVFX(GameObject effectOwner)
        {
			SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 5f);
        }

        /// <summary>
        /// Button adds an inspector button for this method. The sound waits
        /// initializedVFXSpawnDelay when that delay is enabled, matching the delayed one-shot
        /// spawn.
        /// </summary>
        [Button]
        public void PlayGainEffectSFX()
        {
	        if (enableInitializedVFXSpawnDelay) {
		        InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, initializedVFXSpawnDelay, () => {
			        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainEffectSFX);
		        });
	        } else {
		        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainEffectSFX);
	        }
        }

        [Button]
        public void PlayEffectActivationSFX()
        {
	        if (enableEffectActivationSFX)
	        {
		        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(effectActivationSFX);
	        }
        }

        [Button]
        public void PlaySecondEffectActivationSFX()
        {
	        if (enableSecondEffectActivationSFX)
	        {
		        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(secondEffectActivationSFX);
	        }
        }

        /// <summary>
        /// Plays into loopableEventInstance by ref, which is the same handle StopSFX later stops.
        /// </summary>
        public void PlayLoopableSFX()
        {
	        if (enableLoopableSFX)
	        {
		        ReferenceSingleton<SFXHandler>.Instance.PlayLoopableSFX(ref loopableEventInstance, loopableSFX);
	        }
        }

        /// <summary>
        /// Stops whatever instance the field holds, whether or not enableLoopableSFX is set.
        /// </summary>
        public void StopSFX()
        {
	        ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref loopableEventInstance);
        }
    }
}
