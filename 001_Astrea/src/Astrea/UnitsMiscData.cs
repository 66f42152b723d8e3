/*
 * Per-unit configuration asset for how a unit looks and reacts in battle: spine, shadow and light
 * overrides, dialogue and environment data, defeat, activation and start-of-battle effects, and
 * achievement data. Most settings come as a bool toggle plus a value the inspector shows only
 * while the toggle is on. The value stays serialized and its property returns it either way, so
 * callers should test the matching Enable flag first. The spawn and screenshake methods read these
 * settings and pass work to the VFXHandler and CoroutineHandler singletons. Subclasses override
 * the empty virtual hooks for unit-specific behaviour.
 */
using GalreNia.Events;
using NaughtyAttributes;
using System;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// This contains the unit miscellaneous data, such as max corruption value, size and the prefab to instantiate when defeated.
    /// </summary>
    [CreateAssetMenu(fileName = "UnitsMiscData", menuName = "Data/Battle/Units/UnitsMiscData")]
    public class UnitsMiscData : ScriptableObject
    {
        [Header("Positioning")]
        [SerializeField] private bool enableCustomSpinePosition;
        /// <summary>
        /// This is hidden in the inspector while the toggle is off, but it is still serialized and
        /// returned by CustomSpineGameObjectPosition.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableCustomSpinePosition))] private Vector3 customSpineGameObjectPosition;

        [Header("Reward Positioning: Companions Only")]
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private bool enableCustomCompanionRewardSpinePosition;
        [SerializeField, ShowIf(nameof(enableCustomCompanionRewardSpinePosition))] private Vector3 customCompanionRewardSpineGameObjectPosition;
        /// <summary>
        /// This has no toggle of its own, so it is always shown and applies independently of the
        /// custom reward position.
        /// </summary>
        [SerializeField] private bool flipXRewardSpineGameObject;

        [Header("Scaling")]
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private bool enableCustomSpineScaling;
        [SerializeField, ShowIf(nameof(enableCustomSpineScaling))] private Vector3 customSpineGameObjectScaling;

        [Header("Shadow")]
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private bool disableShadowSprite;
        /// <summary>
        /// This is separate from disableShadowSprite, so a custom shadow scale can be set even
        /// while the shadow sprite is disabled.
        /// </summary>
        [SerializeField] private bool enableCustomShadowScaling;
        [SerializeField, ShowIf(nameof(enableCustomShadowScaling))] private Vector3 customShadowScaling;

        [Header("Light")]
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private bool disableLight;
        [SerializeField] private bool enableCustomLightPosition;
        [SerializeField, ShowIf(nameof(enableCustomLightPosition))] private Vector3 customLightPosition;
        [SerializeField] private bool enableCustomLightScale;
        [SerializeField, ShowIf(nameof(enableCustomLightScale))] private Vector3 customLightScale;

        [Header("DialogueData")]
        [SerializeField] bool enableDialogueData;
        [SerializeField, ShowIf(nameof(enableDialogueData))] DialogueData dialogueData;

        [Header("Environment")]
        [Header("Enemies Only")]
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] bool enableEnvironmentPrefab;
        [SerializeField, ShowIf(nameof(enableEnvironmentPrefab))] GameObject environmentPrefab;

        [Header("On Death")]
        [SerializeField] private bool enableOnBossDefeatedEvent;
        [SerializeField] private bool enableOnReceiveFatalDamageVoidEvent;
        [SerializeField, ShowIf(nameof(enableOnReceiveFatalDamageVoidEvent))] private VoidEvent onReceiveFatalDamage;
        [SerializeField] private bool onReceiveFatalDamageDefeatMinions;
        [SerializeField] private bool disableSkeletonDisablingAfterVanishing;
        /// <summary>
        /// This chooses which prefab SpawnDefeatedVFX uses; only CUSTOM reveals and uses
        /// defeatedVFX below.
        /// </summary>
        [SerializeField] private DefeatedVFXType defeatedVFXType;
        /// <summary>
        /// ShowIf names the private isDefeatedVFXCustom property by string, so renaming that
        /// property also requires changing this string.
        /// </summary>
        [SerializeField, ShowIf("isDefeatedVFXCustom")] private GameObject defeatedVFX;
        [SerializeField] private bool enableCustomDefeatedSpineAnimationDefaultMixDuration;
        [SerializeField, ShowIf(nameof(enableCustomDefeatedSpineAnimationDefaultMixDuration))] private float customDefeatedSpineAnimationDefaultMixDuration;
        [SerializeField] private bool enableCustomDefeatShakeAmount;
        [SerializeField, ShowIf(nameof(enableCustomDefeatShakeAmount))] private float customDefeatShakeAmount;

        [SerializeField] private bool enableDelayBeforeBeingPurifiedAnimation;
        [SerializeField, ShowIf(nameof(enableDelayBeforeBeingPurifiedAnimation))] private float delayBeforeBeingPurifiedAnimation;

        [Header("Dice Positioning")]
        [SerializeField] private bool enableDiceHeightAdjustment;
        [SerializeField, ShowIf(nameof(enableDiceHeightAdjustment))] private float diceHeightAdjustment;

        [Header("Activation")]
        [SerializeField] private bool enableActivationVFX;
        [SerializeField, ShowIf(nameof(enableActivationVFX))] private GameObject activationVFX;
        /// <summary>
        /// This is shown only with enableActivationVFX on, and activationVFXDelay then appears only
        /// while this is on.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableActivationVFX))] private bool enableActivationVFXDelay;
        [SerializeField, ShowIf(nameof(enableActivationVFXDelay))] private float activationVFXDelay;

        [SerializeField] private bool enableActivationScreenshake;
        /// <summary>
        /// PlayScreenshake uses these defaults when custom power and duration are off: power 0.1
        /// over a duration of 0.3.
        /// </summary>
        const float activationScreenshakeDefaultPower = 0.1f;
        const float activationScreenshakeDefaultDuration = 0.3f;

        [SerializeField, ShowIf(nameof(enableActivationScreenshake))] bool enableActivationScreenshakeDelay;
        [SerializeField, ShowIf(nameof(enableActivationScreenshakeDelay))] float activationScreenshakeDelay;
        [SerializeField, ShowIf(nameof(enableActivationScreenshake))] private bool enableActivationScreenshakeCustomPowerAndDuration;
        /// <summary>
        /// These values replace the 0.1 and 0.3 defaults when
        /// enableActivationScreenshakeCustomPowerAndDuration is on.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableActivationScreenshakeCustomPowerAndDuration))] private float activationScreenshakeCustomPower;
        [SerializeField, ShowIf(nameof(enableActivationScreenshakeCustomPowerAndDuration))] private float activationScreenshakeCustomDuration;

        [Header("Start of Battle")]
        [SerializeField] private bool enableStartOfBattleVFX;
        [SerializeField, ShowIf(nameof(enableStartOfBattleVFX))] private GameObject startOfBattleVFX;

        [Header("Effects Events")]
        [SerializeField] private bool enableCustomOnPurifyEffects;
        [SerializeField] private bool enableCustomOnBeforeDrawDicePhaseEffects;

        [Header("Achievements")]
        [SerializeField] private bool enableDefeatEnemyAchievementData;
        [SerializeField, ShowIf(nameof(enableDefeatEnemyAchievementData))] AchievementData defeatEnemyAchievementData;
        [SerializeField] private bool enableStellarHasteAchievementDataCheck;
        [SerializeField] private bool enableIfIHadFailedAchievementData;
        [SerializeField, ShowIf(nameof(enableIfIHadFailedAchievementData))] AchievementData ifIHadFailedAchievementData;

        public bool EnableCustomSpinePosition => enableCustomSpinePosition;
        public Vector3 CustomSpineGameObjectPosition => customSpineGameObjectPosition;

        public bool EnableCustomCompanionRewardSpinePosition => enableCustomCompanionRewardSpinePosition;
        public Vector3 CustomCompanionRewardSpineGameObjectPosition => customCompanionRewardSpineGameObjectPosition;
        public bool FlipXRewardSpineGameObject => flipXRewardSpineGameObject;

        public bool EnableCustomSpineScaling => enableCustomSpineScaling;
        public Vector3 CustomSpineGameObjectScaling => customSpineGameObjectScaling;

        public bool DisableShadowSprite => disableShadowSprite;
        public bool EnableCustomShadowScaling => enableCustomShadowScaling;
        public Vector3 CustomShadowScaling => customShadowScaling;

        public bool DisableLight => disableLight;
        public bool EnableCustomLightPosition => enableCustomLightPosition;
        public Vector3 CustomLightLightPosition => customLightPosition;
        public bool EnableCustomLightScale => enableCustomLightScale;
        public Vector3 CustomLightScale => customLightScale;

        public bool EnableDialogueData => enableDialogueData;
        public DialogueData DialogueData => dialogueData;

        public bool EnableEnvironmentPrefab => enableEnvironmentPrefab;
        public GameObject EnvironmentPrefab => environmentPrefab;

        public bool EnableOnBossDefeatedEvent => enableOnBossDefeatedEvent;
        public bool EnableOnReceiveFatalDamageVoidEvent => enableOnReceiveFatalDamageVoidEvent;
        public VoidEvent OnReceiveFatalDamage => onReceiveFatalDamage;
        public bool OnReceiveFatalDamageDefeatMinions => onReceiveFatalDamageDefeatMinions;
        public bool DisableSkeletonDisablingAfterVanishing => disableSkeletonDisablingAfterVanishing;

        /// <summary>
        /// NORMAL and BOSS both use the caller's defeated prefab, differing only in the flag passed
        /// to EnemyDefeatedVFX. SENTINEL uses the caller's sentinel prefab, CUSTOM uses this
        /// asset's defeatedVFX, and NONE spawns nothing.
        /// </summary>
        public enum DefeatedVFXType { NORMAL, BOSS, SENTINEL, CUSTOM, NONE }
        /// <summary>
        /// This property is private and backs both the defeatedVFX ShowIf condition and the CUSTOM
        /// branch of SpawnDefeatedVFX.
        /// </summary>
        private bool isDefeatedVFXCustom => defeatedVFXType == DefeatedVFXType.CUSTOM;
        public bool IsDefeatedVFXSentinel => defeatedVFXType == DefeatedVFXType.SENTINEL;

        public bool EnableCustomDefeatedSpineAnimationDefaultMixDuration => enableCustomDefeatedSpineAnimationDefaultMixDuration;
        public float CustomDefeatedSpineAnimationDefaultMixDuration => customDefeatedSpineAnimationDefaultMixDuration;
        public bool EnableCustomDefeatShakeAmount => enableCustomDefeatShakeAmount;
        public float CustomDefeatShakeAmount => customDefeatShakeAmount;
        public bool EnableDelayBeforeBeingPurifiedAnimation => enableDelayBeforeBeingPurifiedAnimation;
        public float DelayBeforeBeingPurifiedAnimation => delayBeforeBeingPurifiedAnimation;

        public bool EnableDiceHeightAdjustment => enableDiceHeightAdjustment;
        public float DiceHeightAdjustment => diceHeightAdjustment;

        public bool EnableStartOfBattleVFX => enableStartOfBattleVFX;
        public GameObject StartOfBattleVFX => startOfBattleVFX;

        public bool EnableCustomOnPurifyEffects => enableCustomOnPurifyEffects;
        public bool EnableCustomOnBeforeDrawDicePhaseEffects => enableCustomOnBeforeDrawDicePhaseEffects;

        public bool EnableDefeatEnemyAchievementData => enableDefeatEnemyAchievementData;
        public AchievementData DefeatEnemyAchievementData => defeatEnemyAchievementData;
        public bool EnableStellarHasteAchievementDataCheck => enableStellarHasteAchievementDataCheck;
        public bool EnableIfIHadFailedAchievementData => enableIfIHadFailedAchievementData;
        public AchievementData IfIHadFailedAchievementData => ifIHadFailedAchievementData;

        /// <summary>
        /// This hook is empty in the base class, so units do nothing here unless a subclass
        /// overrides it.
        /// </summary>
        public virtual void OnBeforeDrawDicePhaseEffects() { }
        /// <summary>
        /// This is empty here; UnitsMiscDataCorruptedSothis overrides it along with
        /// CustomOnPurifyEffects.
        /// </summary>
        public virtual void OnEndOfAllTurns() { }

        public virtual void CustomOnPurifyEffects() { }

        /// <summary>
        /// Nothing spawns when VFX are globally disabled or the type is NONE. For example, with
        /// type BOSS the method spawns defeatedVFXPrefab at position and calls Initialize(true) on
        /// its EnemyDefeatedVFX.
        /// </summary>
        public void SpawnDefeatedVFX(Vector3 position, GameObject defeatedVFXPrefab, GameObject corruptedSentinelDefeatedVFXPrefab)
        {
            if (ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled() == false)
                return;

            GameObject vfx = null;

            if (defeatedVFXType == DefeatedVFXType.NONE)
                return;

            if (defeatedVFXType == DefeatedVFXType.NORMAL || defeatedVFXType == DefeatedVFXType.BOSS)
            {
                GameObject defeatedVFXInstance = ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(defeatedVFXPrefab, position, 10f);
                // The defeated prefab passed in must carry an EnemyDefeatedVFX component, since it
                // is fetched and used without a null check.
                EnemyDefeatedVFX enemyDefeatedVFX = defeatedVFXInstance.GetComponent<EnemyDefeatedVFX>();
                enemyDefeatedVFX.Initialize(defeatedVFXType == DefeatedVFXType.BOSS);
                return;
            }

            // Only SENTINEL and CUSTOM reach this point, so one of these branches sets vfx before
            // the spawn.
            if (IsDefeatedVFXSentinel)
                vfx = corruptedSentinelDefeatedVFXPrefab;
            else if (isDefeatedVFXCustom)
                vfx = defeatedVFX;

            ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(vfx, position, 10f);
        }


        /// <summary>
        /// This passes the activation settings into SpawnVFX. Activation VFX then spawn only with
        /// enableActivationVFX on and VFX enabled, and after activationVFXDelay seconds when the
        /// delay toggle is on.
        /// </summary>
        public void SpawnActivationVFX(Vector3 position) =>
            SpawnVFX(position,
                    enableActivationVFX, enableActivationVFXDelay,
                    activationVFXDelay,
                    activationVFX);

        private void SpawnVFX(Vector3 position,
                             bool enableVFXBool, bool enableVFXDelayBool,
                             float vfxDelay,
                             GameObject vfxPrefab)
        {
            // The VFX-enabled check runs when this is called, and a delayed spawn isn't rechecked
            // when its delay ends.
            if (enableVFXBool == true && ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled())
            {
                // A ScriptableObject can't run coroutines, so delayed spawns are scheduled on the
                // CoroutineHandler singleton, with position captured by the lambda.
                if (enableVFXDelayBool == true)
                    InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, vfxDelay, () => { ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(vfxPrefab, position, 10f); });
                else
                    ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(vfxPrefab, position, 10f);
            }
        }

        /// <summary>
        /// Nothing happens unless enableActivationScreenshake is on. For example, with a 0.5 delay
        /// and no custom values, OnScreenShake is raised with power 0.1 and duration 0.3 half a
        /// second later.
        /// </summary>
        public void CheckActivationScreenshake(FloatFloatEvent OnScreenShake)
        {
            if(enableActivationScreenshake)
            {
                if(enableActivationScreenshakeDelay)
                {
                    InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, activationScreenshakeDelay, () =>
                   {
                       PlayScreenshake(OnScreenShake);
                   });
                }
                else
                    PlayScreenshake(OnScreenShake);
            }
        }

        private void PlayScreenshake(FloatFloatEvent OnScreenShake)
        {
            // The custom toggle is read when the shake plays, so for a delayed shake it is checked
            // after the delay.
            if (enableActivationScreenshakeCustomPowerAndDuration)
                OnScreenShake.Raise(activationScreenshakeCustomPower, activationScreenshakeCustomDuration);
            else
                OnScreenShake.Raise(activationScreenshakeDefaultPower, activationScreenshakeDefaultDuration);
        }
    }
}
