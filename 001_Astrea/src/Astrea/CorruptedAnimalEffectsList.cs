/*
 * An asset that gathers references to the effect assets that corrupted animals and bosses can
 * carry, exposing each one through a read-only property. The headers group them by trigger (turn
 * start or end, corrupt, purify, purged, reroll, rune use, dice played) or by owning enemy.
 * Several fields reuse one class for different assets: VengefulStabEffect backs four entries,
 * OnPurgedActivateActionEffect three, AreaPurifyCorruptEffect two, and each link class four.
 * Callers must therefore pick an effect by property, not by type. A field left unassigned in the
 * inspector makes its property return null.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedAnimalEffectsList", menuName = "Data/Battle/Effects/CorruptedAnimalEffectsList")]
    public class CorruptedAnimalEffectsList : ScriptableObject
    {
        /// <summary>
        /// Header labels only group fields in the inspector; nothing in this class controls when an
        /// effect runs.
        /// </summary>
        [Header("End Turn Decrease Effects")]
        [SerializeField] HiddenEffect hiddenEffect;
        public HiddenEffect HiddenEffect => hiddenEffect;
        /// <summary>
        /// Because the field is typed as BoostEffect, a BossLinkBoostEffect asset can also be
        /// assigned here.
        /// </summary>
        [SerializeField] BoostEffect boostEffect;
        public BoostEffect BoostEffect => boostEffect;

        [Header("On Start Turn Effects")]
        [SerializeField] DecayEffect decayEffect;
        public DecayEffect DecayEffect => decayEffect;

        [SerializeField] CorruptedRepairEffect corruptedRepairEffect;
        public CorruptedRepairEffect CorruptedRepairEffect => corruptedRepairEffect;

        [Header("On End Turn Effects")]
        [SerializeField] RealityDisruptionEffect realityDisruptionEffect;
        public RealityDisruptionEffect RealityDisruptionEffect => realityDisruptionEffect;

        [SerializeField] FabricateSentinelsEffect fabricateSentinelsEffect;
        public FabricateSentinelsEffect FabricateSentinelsEffect => fabricateSentinelsEffect;

        [SerializeField] DeclineEffect declineEffect;
        public DeclineEffect DeclineEffect => declineEffect;

        [SerializeField] GrimAwakeningEffect grimAwakeningEffect;
        public GrimAwakeningEffect GrimAwakeningEffect => grimAwakeningEffect;

        [Header("On Corrupt Effects")]
        [SerializeField] DontOvercorruptEffect dontOvercorruptEffect;
        public DontOvercorruptEffect DontOvercorruptEffect => dontOvercorruptEffect;

        [SerializeField] CorruptedCriticalEffect corruptedCriticalEffect;
        public CorruptedCriticalEffect CorruptedCriticalEffect => corruptedCriticalEffect;

        [Header("On Purify Effects")]
        [SerializeField] VengefulStabEffect vengefulStabEffect;
        public VengefulStabEffect VengefulStabEffect => vengefulStabEffect;

        /// <summary>
        /// A second asset of the VengefulStabEffect class under its own name; SaiphsHelp and
        /// VirtueEaterEffect use the same class.
        /// </summary>
        [SerializeField] VengefulStabEffect uncontrollableMeissaEffect;
        public VengefulStabEffect UncontrollableMeissaEffect => uncontrollableMeissaEffect;

        [SerializeField] UnpredictableEffect unpredictableEffect;
        public UnpredictableEffect UnpredictableEffect => unpredictableEffect;

        [SerializeField] AphoticInstinctEffect aphoticInstinctEffect;
        public AphoticInstinctEffect AphoticInstinctEffect => aphoticInstinctEffect;

        [SerializeField] CorruptedRiposteEffect corruptedRiposteEffect;
        public CorruptedRiposteEffect CorruptedRiposteEffect => corruptedRiposteEffect;

        [SerializeField] CorruptedDodgeEffect corruptedDodgeEffect;
        public CorruptedDodgeEffect CorruptedDodgeEffect => corruptedDodgeEffect;

        [SerializeField] VortexBubbleEffect vortexBubbleEffect;
        public VortexBubbleEffect VortexBubbleEffect => vortexBubbleEffect;

        [Header("On Purged")]
        [SerializeField] AreaPurifyCorruptEffect deathBombEffect;
        public AreaPurifyCorruptEffect DeathBombEffect => deathBombEffect;

        [SerializeField] AreaPurifyCorruptEffect waveEffect;
        public AreaPurifyCorruptEffect WaveEffect => waveEffect;

        /// <summary>
        /// Three separate OnPurgedActivateActionEffect assets follow; their type alone cannot
        /// distinguish them.
        /// </summary>
        [SerializeField] OnPurgedActivateActionEffect cursedSpiritEffect;
        public OnPurgedActivateActionEffect CursedSpiritEffect => cursedSpiritEffect;

        [SerializeField] OnPurgedActivateActionEffect blightedSoulEffect;
        public OnPurgedActivateActionEffect BlightedSoulEffect => blightedSoulEffect;

        [SerializeField] OnPurgedActivateActionEffect cursedBubbleEffect;
        public OnPurgedActivateActionEffect CursedBubbleEffect => cursedBubbleEffect;

        [Header("Damage")]
        [SerializeField] OutbreakEffect outbreakEffect;
        public OutbreakEffect OutbreakEffect => outbreakEffect;

        [Header("Activation")]
        [SerializeField] FreezeEnemyEffect freezeEnemyEffect;
        public FreezeEnemyEffect FreezeEnemyEffect => freezeEnemyEffect;

        [SerializeField] HatchingChrysalisEffect hatchingChrysalisEffect;
        public HatchingChrysalisEffect HatchingChrysalisEffect => hatchingChrysalisEffect;

        [Header("Always Active Effects")]
        [SerializeField] ObscureEffect obscureEffect;
        public ObscureEffect ObscureEffect => obscureEffect;
        /// <summary>
        /// Typed only as Effect, so any effect asset fits, but callers get no subclass members
        /// without a cast.
        /// </summary>
        [SerializeField] Effect ambush;
        public Effect Ambush => ambush;

        [Header("On Reroll")]
        [SerializeField] OnDiceRerollEffect bladesOfPainEffect;
        public OnDiceRerollEffect BladesOfPainEffect => bladesOfPainEffect;

        [Header("On Rune Used")]
        [SerializeField] EldritchInfluenceEffect eldritchInfluenceEffect;
        public EldritchInfluenceEffect EldritchInfluenceEffect => eldritchInfluenceEffect;
        [SerializeField] VengefulStabEffect saiphsHelp;
        public VengefulStabEffect SaiphsHelp => saiphsHelp;
        [SerializeField] VengefulStabEffect virtueEaterEffect;
        public VengefulStabEffect VirtueEaterEffect => virtueEaterEffect;

        [Header("On Specific Dice Casted")]
        [SerializeField] OnDicePlayedEffect[] onDicePlayedEffects;
        public OnDicePlayedEffect[] OnDicePlayedEffects => onDicePlayedEffects;
        [SerializeField] OnDiceCastedAuraEffect corruptedMoonlightEffect;
        public OnDiceCastedAuraEffect CorruptedMoonlightEffect => corruptedMoonlightEffect;
        [SerializeField] CursedSandsEffect cursedSandsEffect;
        public CursedSandsEffect CursedSandsEffect => cursedSandsEffect;

        [Header("On Dice Use")]
        [SerializeField] DiceGorgerEffect diceGorgerEffect;
        public DiceGorgerEffect DiceGorgerEffect => diceGorgerEffect;

        [Header("Doomed Astronomer Effects")]
        [SerializeField] EldritchConnectionEffect eldritchConnectionEffect;
        public EldritchConnectionEffect EldritchConnectionEffect => eldritchConnectionEffect;

        [Header("Boss Link Effects")]
        [SerializeField] CorruptionSourceCorruptionLinkEffect thornCorruptionSourceLinkEffect;
        public CorruptionSourceCorruptionLinkEffect ThornCorruptionSourceLinkEffect => thornCorruptionSourceLinkEffect;
        [SerializeField] CorruptionLinkEffect thornLinkEffect;
        public CorruptionLinkEffect ThornLinkEffect => thornLinkEffect;
        [SerializeField] CorruptionSourceCorruptionLinkEffect skinCorruptionSourceLinkEffect;
        public CorruptionSourceCorruptionLinkEffect SkinCorruptionSourceLinkEffect => skinCorruptionSourceLinkEffect;
        [SerializeField] CorruptionLinkEffect skinLinkEffect;
        public CorruptionLinkEffect SkinLinkEffect => skinLinkEffect;
        [SerializeField] CorruptionSourceCorruptionLinkEffect boostCorruptionSourceLinkEffect;
        public CorruptionSourceCorruptionLinkEffect BoostCorruptionSourceLinkEffect => boostCorruptionSourceLinkEffect;
        [SerializeField] CorruptionLinkEffect boostLinkEffect;
        public CorruptionLinkEffect BoostLinkEffect => boostLinkEffect;
        [SerializeField] CorruptionSourceCorruptionLinkEffect hiddenCorruptionSourceLinkEffect;
        public CorruptionSourceCorruptionLinkEffect HiddenCorruptionSourceLinkEffect => hiddenCorruptionSourceLinkEffect;
        [SerializeField] CorruptionLinkEffect hiddenLinkEffect;
        public CorruptionLinkEffect HiddenLinkEffect => hiddenLinkEffect;
        /// <summary>
        /// Also typed only as Effect, unlike the paralyzing and silencing auras next to it, which
        /// have their own classes.
        /// </summary>
        [SerializeField] Effect stunningAuraEffect;
        public Effect StunningAuraEffect => stunningAuraEffect;
        [SerializeField] ParalyzingAuraEffect paralyzingAuraEffect;
        public ParalyzingAuraEffect ParalyzingAuraEffect => paralyzingAuraEffect;
        [SerializeField] SilencingAuraEffect silencingAuraEffect;
        public SilencingAuraEffect SilencingAuraEffect => silencingAuraEffect;

        /// <summary>
        /// Headers from here down group the effects by which enemy uses them rather than by
        /// trigger.
        /// </summary>
        [Header("Corrupted Moonie")]
        [SerializeField] CorruptedConvertEffect duskyConversion;
        public CorruptedConvertEffect DuskyConversion => duskyConversion;

        [Header("Corrupted Cellarius")]
        [SerializeField] DeepnessPresenceEffect deepnessPresenceEffect;
        public DeepnessPresenceEffect DeepnessPresenceEffect => deepnessPresenceEffect;

        [Header("Corrupted Orion")]
        [SerializeField] DismalCycleEffect dismalCycleEffect;
        public DismalCycleEffect DismalCycleEffect => dismalCycleEffect;

        [Header("Astrea")]
        [SerializeField] OmniSoulEffect omniSoulEffect;
        public OmniSoulEffect OmniSoulEffect => omniSoulEffect;
        [SerializeField] CollapsedSunEffect collapsedSunEffect;
        public CollapsedSunEffect CollapsedSunEffect => collapsedSunEffect;
        [SerializeField] SingularityGoddessEffect singularityGoddessEffect;
        public SingularityGoddessEffect SingularityGoddessEffect => singularityGoddessEffect;
        /// <summary>
        /// Uses the generic EveryXActionsCorruptActionEffect class, while the other Astrea entries
        /// each have a class of their own.
        /// </summary>
        [SerializeField] EveryXActionsCorruptActionEffect crimsonSolsticeEffect;
        public EveryXActionsCorruptActionEffect CrimsonSolsticeEffect => crimsonSolsticeEffect;
        [SerializeField] CrimsonEquinoxEffect crimsonEquinoxEffect;
        public CrimsonEquinoxEffect CrimsonEquinoxEffect => crimsonEquinoxEffect;
    }
}
