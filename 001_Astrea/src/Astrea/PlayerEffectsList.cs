/*
 * Gathers references to the effect assets used for the player into one ScriptableObject asset.
 * Each serialized field is set in the Inspector and exposed only through a read-only property, so
 * code that reads the list cannot reassign an entry. The Header attributes only group the fields
 * in the Inspector and do not change how any effect behaves. A field left unassigned in the asset
 * is null, so its property returns null to callers. Nothing stops the same asset from being
 * assigned to more than one field.
 */
using UnityEngine;

namespace Astrea
{

    /// <summary>
    /// Lets the asset be created from the Create menu under Data/Battle/Effects, with
    /// PlayerEffectsList as its default file name.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerEffectsList", menuName = "Data/Battle/Effects/PlayerEffectsList")]
    public class PlayerEffectsList : ScriptableObject
    {

        /// <summary>
        /// The four entries under this heading are each typed to their own effect class, so callers
        /// get the specific subclass without a cast.
        /// </summary>
        [Header("On Start Turn Effects")]
        [SerializeField] private FrenzyEffect frenzyNextTurnEffect;
        public FrenzyEffect FrenzyNextTurnEffect => frenzyNextTurnEffect;

        [SerializeField] private HurricaneNextTurnEffect hurricaneNextTurnEffect;
        public HurricaneNextTurnEffect HurricaneNextTurnEffect => hurricaneNextTurnEffect;


        [SerializeField] private BloodySolsticeNextTurnEffect bloodySolsticeNextTurnEffect;
        public BloodySolsticeNextTurnEffect BloodySolsticeNextTurnEffect => bloodySolsticeNextTurnEffect;

        [SerializeField] private ConcentrationEffect concentrationEffect;
        public ConcentrationEffect ConcentrationEffect => concentrationEffect;

        /// <summary>
        /// Of these five entries, stunnedEffect is typed only as the base Effect, so callers of
        /// StunnedEffect see just the base members.
        /// </summary>
        [Header("End Turn Decrease Effects")]
        [SerializeField] private SilencedEffect silencedEffect;
        public SilencedEffect SilencedEffect => silencedEffect;


        [SerializeField] private ParalyzeEffect paralyzeEffect;
        public ParalyzeEffect ParalyzeEffect => paralyzeEffect;

        [SerializeField] private PlayerBoostEffect playerBoostEffect;
        public PlayerBoostEffect PlayerBoostEffect => playerBoostEffect;

        [SerializeField] private Effect stunnedEffect;
        public Effect StunnedEffect => stunnedEffect;

        [SerializeField] private IridescentLightEffect iridescentLightEffect;
        public IridescentLightEffect IridescentLightEffect => iridescentLightEffect;

        /// <summary>
        /// Five entries; immobilized is declared as the base Effect while the other four use their
        /// own subclasses.
        /// </summary>
        [Header("Dice Drawn Effects")]
        [SerializeField] private DazedEffect dazedEffect;
        public DazedEffect DazedEffect => dazedEffect;

        [SerializeField] private SuperpositionedEffect superpositionedEffect;
        public SuperpositionedEffect SuperpositionedEffect => superpositionedEffect;

        [SerializeField] private CorruptedConvertEffect corruptedConvertEffect;
        public CorruptedConvertEffect CorruptedConvertEffect => corruptedConvertEffect;

        [SerializeField] private CorruptedKnowledgeEffect corruptedKnowledgeEffect;
        public CorruptedKnowledgeEffect CorruptedKnowledgeEffect => corruptedKnowledgeEffect;

        [SerializeField] private Effect immobilized;
        public Effect Immobilized => immobilized;

        /// <summary>
        /// This heading groups ten entries. indigoSoulEffect and innerWarmthEffect are plain
        /// Effect, and the rest use specific subclasses.
        /// </summary>
        [Header("On End Turn Remove")]
        [SerializeField] private InspiredEffect inspiredEffect;
        public InspiredEffect InspiredEffect => inspiredEffect;

        [SerializeField] private DecreaseEmpowerEffect decreaseEmpowerEffect;
        public DecreaseEmpowerEffect DecreaseEmpowerEffect => decreaseEmpowerEffect;

        [SerializeField] private ApexInstinctEffect apexInstinctEffect;
        public ApexInstinctEffect ApexInstinctEffect => apexInstinctEffect;

        [SerializeField] private Effect indigoSoulEffect;
        public Effect IndigoSoulEffect => indigoSoulEffect;

        [SerializeField] private FrenzyActiveEffect frenzyActiveEffect;
        public FrenzyActiveEffect FrenzyActiveEffect => frenzyActiveEffect;

        /// <summary>
        /// The field's type is the more general OnDiceRerollEffect, so RollingStarsEffect returns
        /// that type and not a class of its own name.
        /// </summary>
        [SerializeField] private OnDiceRerollEffect rollingStarsEffect;
        public OnDiceRerollEffect RollingStarsEffect => rollingStarsEffect;

        [SerializeField] private HurricaneActiveEffect hurricaneActiveEffect;
        public HurricaneActiveEffect HurricaneActiveEffect => hurricaneActiveEffect;

        [SerializeField] private GlimmeringBreezeEffect glimmeringBreezeEffect;
        public GlimmeringBreezeEffect GlimmeringBreezeEffect => glimmeringBreezeEffect;

        [SerializeField] private Effect innerWarmthEffect;
        public Effect InnerWarmthEffect => innerWarmthEffect;

        [SerializeField] private BloodySolsticeActiveEffect bloodySolsticeActiveEffect;
        public BloodySolsticeActiveEffect BloodySolsticeActiveEffect => bloodySolsticeActiveEffect;

        /// <summary>
        /// Three entries, each typed to its own effect subclass.
        /// </summary>
        [Header("On End Turn")]
        [SerializeField] private ForcefulStreamEffect forcefulStreamEffect;
        public ForcefulStreamEffect ForcefulStreamEffect => forcefulStreamEffect;

        [SerializeField] private SunkenCurseEffect sunkenCurseEffect;
        public SunkenCurseEffect SunkenCurseEffect => sunkenCurseEffect;

        [SerializeField] private FlammableChakramEffect flammableChakramEffect;
        public FlammableChakramEffect FlammableChakramEffect => flammableChakramEffect;

        /// <summary>
        /// Only one entry sits under this heading.
        /// </summary>
        [Header("On Corrupt Effects")]
        [SerializeField] private NegativeFieldEffect negativeFieldEffect;
        public NegativeFieldEffect NegativeFieldEffect => negativeFieldEffect;


        /// <summary>
        /// Only one entry sits under this heading.
        /// </summary>
        [Header("Runes")]
        [SerializeField] private ReefSongEffect reefSongEffect;
        public ReefSongEffect ReefSongEffect => reefSongEffect;

        /// <summary>
        /// Only one entry sits under this heading.
        /// </summary>
        [Header("On Light Shield Effects")]
        [SerializeField] private ChargedBodyEffect chargedBodyEffect;
        public ChargedBodyEffect ChargedBodyEffect => chargedBodyEffect;

        /// <summary>
        /// Only one entry sits under this heading.
        /// </summary>
        [Header("Other")]
        [SerializeField] private AstralReboundEffect astralReboundEffect;
        public AstralReboundEffect AstralReboundEffect => astralReboundEffect;

        /// <summary>
        /// All three entries share the type EveryXActionsCorruptActionEffect and differ only in the
        /// asset assigned to each. Their properties are the way to tell them apart.
        /// </summary>
        [Header("Anomaly Level")]
        [SerializeField] private EveryXActionsCorruptActionEffect anomalyLevelNineEffect;
        public EveryXActionsCorruptActionEffect AnomalyLevelNineEffect => anomalyLevelNineEffect;

        [SerializeField] private EveryXActionsCorruptActionEffect anomalyLevelTenEffect;
        public EveryXActionsCorruptActionEffect AnomalyLevelTenEffect => anomalyLevelTenEffect;

        [SerializeField] private EveryXActionsCorruptActionEffect anomalyLevelElevenEffect;
        public EveryXActionsCorruptActionEffect AnomalyLevelElevenEffect => anomalyLevelElevenEffect;

        /// <summary>
        /// moonlightEffect has the same OnDiceCastedAuraEffect type as favorableWindsEffect further
        /// down; the two differ only by their assigned assets.
        /// </summary>
        [Header("Moonie Effects")]
        [SerializeField] private Effect researchEffect;
        public Effect ResearchEffect => researchEffect;

        [SerializeField] private OnDiceCastedAuraEffect moonlightEffect;
        public OnDiceCastedAuraEffect MoonlightEffect => moonlightEffect;

        /// <summary>
        /// All four link entries share the type HeveliusHeveliusLinkEffect, so only the field
        /// chosen decides which asset a caller gets.
        /// </summary>
        [Header("Hevelius Link Effects")]
        [SerializeField] private HeveliusHeveliusLinkEffect thornHeveliusLinkEffect;
        public HeveliusHeveliusLinkEffect ThornHeveliusLinkEffect => thornHeveliusLinkEffect;

        [SerializeField] private HeveliusHeveliusLinkEffect skinHeveliusLinkEffect;
        public HeveliusHeveliusLinkEffect SkinHeveliusLinkEffect => skinHeveliusLinkEffect;

        [SerializeField] private HeveliusHeveliusLinkEffect boostHeveliusLinkEffect;
        public HeveliusHeveliusLinkEffect BoostHeveliusLinkEffect => boostHeveliusLinkEffect;

        [SerializeField] private HeveliusHeveliusLinkEffect empowerHeveliusLinkEffect;
        public HeveliusHeveliusLinkEffect EmpowerHeveliusLinkEffect => empowerHeveliusLinkEffect;

        /// <summary>
        /// Ten entries. brillianceEffect, doubtDispellerEffect, eolicDivinationEffect and
        /// autoDodgeEffect are plain Effect, and the rest use subclasses.
        /// </summary>
        [Header("Austra Effects")]
        [SerializeField] private Effect brillianceEffect;
        public Effect BrillianceEffect => brillianceEffect;

        [SerializeField] private Effect doubtDispellerEffect;
        public Effect DoubtDispellerEffect => doubtDispellerEffect;

        [SerializeField] private CriticalEffect criticalEffect;
        public CriticalEffect CriticalEffect => criticalEffect;

        [SerializeField] private FierceSquallEffect fierceSquallEffect;
        public FierceSquallEffect FierceSquallEffect => fierceSquallEffect;

        [SerializeField] private Effect eolicDivinationEffect;
        public Effect EolicDivinationEffect => eolicDivinationEffect;

        [SerializeField] private ChargingAntennasEffect chargingAntennasEffect;
        public ChargingAntennasEffect ChargingAntennasEffect => chargingAntennasEffect;

        [SerializeField] private SkyPiercerEffect skyPiercerEffect;
        public SkyPiercerEffect SkyPiercerEffect => skyPiercerEffect;

        [SerializeField] private ResonantBuzzEffect resonantBuzzEffect;
        public ResonantBuzzEffect ResonantBuzzEffect => resonantBuzzEffect;

        [SerializeField] private Effect autoDodgeEffect;
        public Effect AutoDodgeEffect => autoDodgeEffect;

        [SerializeField] private OnDiceCastedAuraEffect favorableWindsEffect;
        public OnDiceCastedAuraEffect FavorableWindsEffect => favorableWindsEffect;

        /// <summary>
        /// Seven entries. The first is typed SoulHeat, and distortionHieroglyph is a plain Effect.
        /// </summary>
        [Header("Sothis Effects")]
        [SerializeField] private SoulHeat soulHeat;
        public SoulHeat SoulHeat => soulHeat;

        [SerializeField] private SandsOfTimeEffect sandsOfTimeEffect;
        public SandsOfTimeEffect SandsOfTimeEffect => sandsOfTimeEffect;

        [SerializeField] private ChantingEffect chantingEffect;
        public ChantingEffect ChantingEffect => chantingEffect;

        [SerializeField] private FireBreathEffect fireBreathEffect;
        public FireBreathEffect FireBreathEffect => fireBreathEffect;

        [SerializeField] private HourglassMirageEffect hourglassMirageEffect;
        public HourglassMirageEffect HourglassMirageEffect => hourglassMirageEffect;

        [SerializeField] private SoulStigmaEffect soulStigmaEffect;
        public SoulStigmaEffect SoulStigmaEffect => soulStigmaEffect;

        [SerializeField] private Effect distortionHieroglyph;
        public Effect DistortionHieroglyph => distortionHieroglyph;

        /// <summary>
        /// Four entries. vowReinforcementEffect and shootingStarEnhanceEffect are plain Effect,
        /// while astriumEffect and catalystEffect use their own subclasses.
        /// </summary>
        [Header("Orion Effects")]
        [SerializeField] private AstriumEffect astriumEffect;
        public AstriumEffect AstriumEffect => astriumEffect;

        [SerializeField] private Effect vowReinforcementEffect;
        public Effect VowReinforcementEffect => vowReinforcementEffect;

        [SerializeField] private Effect shootingStarEnhanceEffect;
        public Effect ShootingStarEnhanceEffect => shootingStarEnhanceEffect;


        [SerializeField] private CatalystEffect catalystEffect;
        public CatalystEffect CatalystEffect => catalystEffect;

    }
}
