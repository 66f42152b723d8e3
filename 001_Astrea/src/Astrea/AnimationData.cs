/*
 * Holds one unit's Spine animation setup as an asset. It keeps a table of AnimationState entries
 * that map each AnimationType to a Spine animation name, or to a sprite for modded units. It also
 * keeps inspector flags that callers read to decide which special animation paths apply. Lookups
 * scan the table in order and take the first entry whose type matches. Most gameplay hooks
 * (corruption, purify, dice, attack, vanish, starting animation) are forwarded to an optional
 * CustomAnimationData subclass only when enableCustomAnimationData is on; otherwise they return a
 * neutral result such as no action, false or AnimationType.Null.
 */
namespace Astrea
{
    using GalreNia;
    using NaughtyAttributes;
    using Spine.Unity;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.AddressableAssets;

    [CreateAssetMenu(fileName = "AnimationData", menuName = "Data/Animation/AnimationData")]
    public class AnimationData : ScriptableObject
    {
        static readonly AGLog<AnimationData> Log = new AGLog<AnimationData>();

        /// <summary>
        /// Every read logs and then resolves SkeletonDataAssetRef through
        /// AddressablesAssetReferenceManager, so GetAnimationDuration goes through this load path
        /// each time it finds a match.
        /// </summary>
        public SkeletonDataAsset SkeletonDataAsset
        {
            get
            {
                Log.Debug($"AnimationData:{this} will load SkeletonDataAsset assetGuid:{SkeletonDataAssetRef.AssetGUID}", this);
                return AddressablesAssetReferenceManager.Instance.LoadFromRef(SkeletonDataAssetRef);
            }
            set { }
        }

        [Tooltip("AssetRefFixer will fill this")]
        [SerializeField] public AssetReferenceT<SkeletonDataAsset> SkeletonDataAssetRef;

        /// <summary>
        /// The Get and Has methods scan this table linearly, so if two entries share a type only
        /// the first is ever used. SetupModded replaces the whole array.
        /// </summary>
        public AnimationState[] animationState;

        public bool EnableCustomStartingAnimation => enableCustomStartingAnimation;
        /// <summary>
        /// Gates every forwarding hook below except CustomBeingPurifiedAnimationCoroutine. The
        /// ShowIf on customAnimationData hides that field in the inspector while this flag is off.
        /// </summary>
        [SerializeField] bool enableCustomAnimationData = default;
        [SerializeField, ShowIf("enableCustomAnimationData")] CustomAnimationData customAnimationData = default;

        [SerializeField] bool enableCustomStartingAnimation = default;

        [Header("Corrupted Animal Only")]

        [Header("Corrupted Animal Purified")]
        public bool corruptedAnimal;
        [ShowIf("corruptedAnimal")]
        public AnimalPurifiedAnimation AnimalPurifiedAnimation;

        public bool EnableAfterVanishAnimationLogic => enableAfterVanishAnimationLogic;
        /// <summary>
        /// ShowIf only controls inspector visibility. These flags keep their stored values when
        /// corruptedAnimal is off, and their getters expose them regardless.
        /// </summary>
        [SerializeField, ShowIf("corruptedAnimal")] bool enableAfterVanishAnimationLogic = default;

        public bool EnableCustomBeingPurifiedAnimationCoroutine => enableCustomBeingPurifiedAnimationCoroutine;
        [SerializeField, ShowIf("corruptedAnimal")] bool enableCustomBeingPurifiedAnimationCoroutine = default;

        public bool EnableCustomOverCorruptionAnimation => enableCustomOverCorruptionAnimation;
        [Header("OverCorruption")]
        [SerializeField, ShowIf("showCustomOverCorruptionAnimation")] bool enableCustomOverCorruptionAnimation = default;
        [SerializeField, ShowIf("enableCustomOverCorruptionAnimation")] AnimationType overCorruptionAnimationType = default;

        /// <summary>
        /// This and showCustomOverCorruptionAnimationComplex each hide their toggle once the other
        /// toggle is on, so the inspector offers at most one of the two over-corruption modes at a
        /// time.
        /// </summary>
        bool showCustomOverCorruptionAnimation => corruptedAnimal && !enableCustomOverCorruptionAnimationComplex;

        public AnimationType OverCorruptionAnimationType => overCorruptionAnimationType;

        public bool EnableCustomOverCorruptionAnimationComplex => enableCustomOverCorruptionAnimationComplex;
        [SerializeField, ShowIf("showCustomOverCorruptionAnimationComplex")] bool enableCustomOverCorruptionAnimationComplex = default;
        [SerializeField] bool dontReturnToPreviousAnimationAfterOverCorruptAnimation = default;

        public bool DontReturnToPreviousAnimationAfterOverCorruptAnimation => dontReturnToPreviousAnimationAfterOverCorruptAnimation;

        bool showCustomOverCorruptionAnimationComplex => corruptedAnimal && !enableCustomOverCorruptionAnimation;

        public bool EnableCustomAttackAnimationLogic => enableCustomAttackAnimationLogic;
        [Header("Attack")]
        [SerializeField, ShowIf("corruptedAnimal")] bool enableCustomAttackAnimationLogic = default;

        public bool UseCustomAttackAnimationLogicOnOverCorruptionAttack => useCustomAttackAnimationLogicOnOverCorruptionAttack;
        [SerializeField, ShowIf("corruptedAnimal")] bool useCustomAttackAnimationLogicOnOverCorruptionAttack = default;
        /// <summary>
        /// This has no ShowIf on corruptedAnimal, so any AnimationData can expose a
        /// CustomAttackAnimationChangeType.
        /// </summary>
        [SerializeField] bool enableCustomAttackAnimationChangeType = default;
		[SerializeField, ShowIf("enableCustomAttackAnimationChangeType")] AnimationChangeType customAttackAnimationChangeType = default;

        public bool EnableCustomAttackAnimationChangeType => enableCustomAttackAnimationChangeType;
        public AnimationChangeType CustomAttackAnimationChangeType => customAttackAnimationChangeType;

        public bool AstreaFirstPhase => astreaFirstPhase;
        [Header("Astrea First Phase")]
        [SerializeField] bool astreaFirstPhase = default;

        public bool CollapsedAstrea => collapsedAstrea;
        [SerializeField] bool collapsedAstrea = default;

        public bool AstreaSecondPhase => astreaSecondPhase;
        [Header("Astrea Second Phase Defeat")]
        [SerializeField] bool astreaSecondPhase = default;

        /// <summary>
        /// Returns the Spine name of the first entry with this type, or string.Empty when no entry
        /// matches. Entries built by SetupModded never get a name assigned, so a match on them
        /// yields null.
        /// </summary>
        public string GetAnimationByType(AnimationType animationType)
        {
            for (int i = 0; i < animationState.Length; i++)
            {
                AnimationState animationState = this.animationState[i];
                if (animationState.GetAnimationType() == animationType)
                {
                    return animationState.GetAnimationName();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the same first-match scan as GetAnimationByType, but only reports whether a
        /// matching entry exists.
        /// </summary>
        public bool HasAnimation(AnimationType animationType)
        {
            for (int i = 0; i < animationState.Length; i++)
            {
                if (animationState[i].GetAnimationType() == animationType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For the first matching entry, loads the skeleton through the SkeletonDataAsset getter
        /// and asks Spine for that animation's length in seconds. Returns 0 when no entry has the
        /// type.
        /// </summary>
        public float GetAnimationDuration(AnimationType animationType)
        {
            for (int i = 0; i < animationState.Length; i++)
            {
                AnimationState animationState = this.animationState[i];
                if (animationState.GetAnimationType() == animationType)
                {
                    Spine.Animation anim = SkeletonDataAsset.GetSkeletonData(false).FindAnimation(animationState.GetAnimationName());
                    return anim.Duration;
                }
            }

            return 0;
        }

        /// <summary>
        /// Passes this asset along so the custom data can look up its own animations. Does nothing
        /// when enableCustomAnimationData is off.
        /// </summary>
        public void OnReceiveCorruption(SpriteControl spriteControl, CorruptionStats corruptionStats)
        {
            if (enableCustomAnimationData)
            {
                customAnimationData.OnReceiveCorruption(spriteControl, corruptionStats, this);
            }
        }

        /// <summary>
        /// Returns whatever the custom data reports; Urchiriuns, for instance, returns true when it
        /// played a new idle. Returns false when custom data is off.
        /// </summary>
        public bool OnReceivePurify(SpriteControl spriteControl, CorruptionStats corruptionStats)
        {
            if (enableCustomAnimationData)
            {
                return customAnimationData.OnReceivePurify(spriteControl, corruptionStats, this);
            }

            return false;
        }

        public void OnActivateDice(GameObject source)
        {
            if (enableCustomAnimationData)
            {
                customAnimationData.OnActivateDice(source);
            }
        }

        /// <summary>
        /// AnimationType.Null tells the caller that no override applies. Subclasses may also play
        /// SFX or spawn VFX as a side effect of this call.
        /// </summary>
        public AnimationType GetCustomAttackAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData)
        {
            if (enableCustomAnimationData)
            {
                return customAnimationData.GetCustomAttackAnimationType(spriteControl, enemySFXData);
            }

            return AnimationType.Null;
        }

        public AnimationType GetCustomOvercorruptAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData)
        {
            if (enableCustomAnimationData)
            {
                return customAnimationData.GetCustomOvercorruptAnimationType(spriteControl, enemySFXData);
            }

            return AnimationType.Null;
        }

        public void AfterVanishAnimationLogic(SpriteControl spriteControl)
        {
            if (enableCustomAnimationData)
            {
                customAnimationData.AfterVanishAnimationLogic(spriteControl);
            }
        }

        /// <summary>
        /// Runs the custom data's coroutine on the shared CoroutineHandler and waits for it to
        /// finish. This hook does not consult enableCustomAnimationData, and the base-class version
        /// only waits one frame.
        /// </summary>
        public IEnumerator CustomBeingPurifiedAnimationCoroutine(SpriteControl spriteControl)
        {
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(customAnimationData.CustomBeingPurifiedAnimationCoroutine(spriteControl));
        }

        /// <summary>
        /// Turns the custom data's chosen starting type into a name through GetAnimationByType. For
        /// example, Sentinel returning Idle2 gives the name on the Idle2 entry, or string.Empty if
        /// the table has no such entry.
        /// </summary>
        public string GetCustomStartingAnimationName(GameObject animationOwner)
        {
            if (enableCustomAnimationData)
            {
                return GetAnimationByType(customAnimationData.GetCustomStartingAnimationType(animationOwner));
            }

            return "";
        }

        public bool Modded => modded;
        /// <summary>
        /// This field is private without SerializeField, so Unity does not serialize it and it
        /// becomes true only after SetupModded runs.
        /// </summary>
        bool modded = false;
        /// <summary>
        /// Returns the sprite on the first entry with the given type, or null when none matches.
        /// </summary>
        public Sprite GetModdedSpriteByType(AnimationType animationType)
        {
            for (int i = 0; i < animationState.Length; i++)
            {
                AnimationState animationState = this.animationState[i];
                if (animationState.GetAnimationType() == animationType)
                {
                    return animationState.ModdedSprite;
                }
            }

            return null;
        }
        /// <summary>
        /// Replaces the whole table with exactly two sprite entries, Idle and Die. Afterwards
        /// HasAnimation is true only for those two types, and GetAnimationByType returns null for
        /// both.
        /// </summary>
        public void SetupModded(Sprite idleSprite, Sprite brokenSprite)
        {
            modded = true;

            animationState = new AnimationState[2];
            animationState[0] = new AnimationState(AnimationType.Idle, idleSprite);
            animationState[1] = new AnimationState(AnimationType.Die, brokenSprite);
        }
    }

    /// <summary>
    /// A serializable table row that pairs an AnimationType with either a Spine animation name,
    /// picked in the inspector through the SpineAnimation attribute, or a sprite. Each constructor
    /// sets only one of the two.
    /// </summary>
    [System.Serializable]
    public class AnimationState
    {
        [SerializeField] AnimationType animationType = default;
        [SerializeField, SpineAnimation(dataField: "SkeletonDataAssetInternal")] string animationName = default;

        [HideInInspector]
        public Sprite ModdedSprite;

        public AnimationState(AnimationType animationType, string animationName)
        {
            this.animationType = animationType;
            this.animationName = animationName;
        }

        public AnimationType GetAnimationType() { return animationType; }
        public string GetAnimationName() { return animationName; }

        public AnimationState(AnimationType animationType, Sprite ModdedSprite)
        {
            this.animationType = animationType;
            this.ModdedSprite = ModdedSprite;
        }
    }
}
