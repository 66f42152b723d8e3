/*
 * An asset that holds one configured instance of each named battle effect, with a read-only getter
 * for each, plus a separate general list that GetEffect searches by name. The named slots and
 * effectsList are filled independently in the inspector, and GetEffect reads only effectsList.
 * Several slots share one class, such as ThornEffect for thorn and vorpal plate, or
 * SafeguardEffect for unholy mist and safeguard. Those assets differ only by their serialized
 * settings, like the corruptedThorn or unholyMist flags. The Header groups only arrange the
 * inspector, and nothing in this class reads them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EffectsList", menuName = "Data/Battle/Effects/EffectsList", order = 0)]
    public class EffectsList : ScriptableObject
    {
        // ---------- DEFENSIVE EFFECTS ---------- //
        [Header("Defensive Effects")] 
        [SerializeField]
        private ReinforcedEffect reinforcedEffect;
        [SerializeField]
        private BarrierEffect barrierEffect;
        [SerializeField]
        private IncorruptibleEffect incorruptibleEffect;
        /// <summary>
        /// Typed as the base Effect, so any Effect asset can be assigned here.
        /// </summary>
        [SerializeField]
        private Effect shadowMantleEffect;
        [SerializeField]
        private LightShieldEffect lightShieldEffect;
        [SerializeField]
        private RockPlateThickSkinEffect thickSkinEffect; 
        /// <summary>
        /// Same class as thickSkinEffect; the two slots are separate assets of that type.
        /// </summary>
        [SerializeField]
        private RockPlateThickSkinEffect rockPlateEffect;
        [SerializeField]
        private ThornEffect thornEffect;
        /// <summary>
        /// Shares ThornEffect with thornEffect; its corruptedThorn setting decides whether it
        /// corrupts or purifies the attacker.
        /// </summary>
        [SerializeField]
        private ThornEffect vorpalPlateEffect;
        [SerializeField]
        private ProtectionEffect hollowSkinEffect;
        /// <summary>
        /// hollowSkinEffect and this slot are both ProtectionEffect assets.
        /// </summary>
        [SerializeField]
        private ProtectionEffect protectionEffect;
        [SerializeField]
        private MinimizeEffect minimizeEffect;
        [SerializeField]
        private CorruptedEnhanceEffect corruptedEnhanceEffect;
        
        // ---------- START OF TURN EFFECTS ---------- //
        [Header("Start of Turn Effects")]
        [SerializeField]
        private RuinEffect ruinEffect;
        [SerializeField]
        private AgonyHammerheadWillEffect agonyEffect;

        /// <summary>
        /// Same class as agonyEffect, configured as a different asset.
        /// </summary>
        [SerializeField]
        private AgonyHammerheadWillEffect hammerheadWillEffect;
        
        [SerializeField]
        private PulseEffect nefariousPulseEffect; 
        
        // ---------- END OF TURN EFFECTS ---------- //
        [Header("End of Turn Effects")]
        [SerializeField]
        private AfflictionReliefEffect afflictionEffect;
        /// <summary>
        /// Shares AfflictionReliefEffect with afflictionEffect.
        /// </summary>
        [SerializeField]
        private AfflictionReliefEffect reliefEffect;

        [SerializeField]
        private SafeguardEffect unholyMistEffect;
        /// <summary>
        /// Both this and unholyMistEffect are SafeguardEffect assets; their unholyMist flag
        /// switches the described trigger from start of your turn to end of its turn.
        /// </summary>
        [SerializeField]
        private SafeguardEffect safeguardEffect;
        
        // ---------- BEFORE DRAW PHASE EFFECTS ---------- //
        [Header("Before Draw Phase Effects")]
        [SerializeField]
        private DebuffNextTurnEffect disorderedNextTurnEffect;
        
        // ---------- OFFENSIVE EFFECTS ---------- //
        [Header("Offensive Effects")]
        [SerializeField]
        private VendettaEffect vendettaEffect;
        [SerializeField]
        private Effect tormentEffect;
        /// <summary>
        /// tormentEffect and serenityEffect are held as plain Effect assets.
        /// </summary>
        [SerializeField]
        private Effect serenityEffect;
        [SerializeField]
        private HornetDustEffect hornetDustEffect;
        [SerializeField]
        private Effect fissionExpertiseEffect;
        [SerializeField]
        private EmpowerEffect doomEffect;
        /// <summary>
        /// doomEffect and empowerEffect are both EmpowerEffect assets.
        /// </summary>
        [SerializeField]
        private EmpowerEffect empowerEffect;
        
        // ---------- MOONIE EFFECTS ---------- //
        [Header("Moonie Effects")]
        [SerializeField]
        private OnDiceCastedAuraEffect scarletSigilEffect;

        // ---------- ON DRAW DICE EFFECTS ---------- //
        [Header("On Draw Dice Effects")] 
        [SerializeField] 
        private DisorientedEffect disorientedEffect;

        // ---------- ALWAYS ACTIVE ---------- //
        [Header("Always Active")]
        [SerializeField]
        private Effect hypersensitiveAuraEffect;
        [SerializeField]
        private Effect darknessAuraEffect;
        
        // ---------- HEVELIUS EFFECTS ---------- //
        [Header("Hevelius Effects")]
        [SerializeField]
        private Effect fortifyEffect;
        
        // ---------- AUSTRA EFFECTS ---------- //
        [Header("Austra Effects")]
        [SerializeField]
        private ElectrostaticFieldEffect electrostaticFieldEffect;
        [SerializeField]
        private DodgeEffect dodgeEffect;

        [SerializeField] 
        private SmokeBombEffect smokeBombEffect;

        [Header("Corrupted Cellarius")] 
        [SerializeField]
        private VortexBubbleEffect corruptedBubbleEffect;

        // ---------- GETTERS ---------- //
        public ReinforcedEffect ReinforcedEffect => reinforcedEffect;

        public BarrierEffect BarrierEffect => barrierEffect;


        public IncorruptibleEffect IncorruptibleEffect => incorruptibleEffect;

        public Effect ShadowMantleEffect => shadowMantleEffect;

        public LightShieldEffect LightShieldEffect => lightShieldEffect;

        public RockPlateThickSkinEffect ThickSkinEffect => thickSkinEffect;

        public RockPlateThickSkinEffect RockPlateEffect => rockPlateEffect;

        public ThornEffect ThornEffect => thornEffect;

        public ThornEffect VorpalPlateEffect => vorpalPlateEffect;

        public ProtectionEffect HollowSkinEffect => hollowSkinEffect;

        public ProtectionEffect ProtectionEffect => protectionEffect;

        public MinimizeEffect MinimizeEffect => minimizeEffect;

        public CorruptedEnhanceEffect CorruptedEnhanceEffect => corruptedEnhanceEffect;

        public RuinEffect RuinEffect => ruinEffect;

        public AgonyHammerheadWillEffect AgonyEffect => agonyEffect;

        public AgonyHammerheadWillEffect HammerheadWillEffect => hammerheadWillEffect;

        public PulseEffect NefariousPulseEffect => nefariousPulseEffect;

        public AfflictionReliefEffect AfflictionEffect => afflictionEffect;

        public AfflictionReliefEffect ReliefEffect => reliefEffect;

        public SafeguardEffect UnholyMistEffect => unholyMistEffect;

        public SafeguardEffect SafeguardEffect => safeguardEffect;

        public DebuffNextTurnEffect DisorderedNextTurnEffect => disorderedNextTurnEffect;

        public VendettaEffect VendettaEffect => vendettaEffect;

        public Effect TormentEffect => tormentEffect;

        public Effect SerenityEffect => serenityEffect;

        public HornetDustEffect HornetDustEffect => hornetDustEffect;

        public Effect FissionExpertiseEffect => fissionExpertiseEffect;

        public EmpowerEffect DoomEffect => doomEffect;

        public EmpowerEffect EmpowerEffect => empowerEffect;

        public OnDiceCastedAuraEffect ScarletSigilEffect => scarletSigilEffect;

        public DisorientedEffect DisorientedEffect => disorientedEffect;

        public Effect HypersensitiveAuraEffect => hypersensitiveAuraEffect;

        public Effect DarknessAuraEffect => darknessAuraEffect;

        public Effect FortifyEffect => fortifyEffect;

        public ElectrostaticFieldEffect ElectrostaticFieldEffect => electrostaticFieldEffect;

        public DodgeEffect DodgeEffect => dodgeEffect;

        public SmokeBombEffect SmokeBombEffect => smokeBombEffect;
        public VortexBubbleEffect CorruptedBubbleEffect => corruptedBubbleEffect;

        // ---------- EFFECTS LIST ---------- //
        public List<Effect> effectsList = new List<Effect>();

        // ---------- UTILS ---------- //
        public Effect GetEffect(string effectName)
        {
            // For example, "Thorn Effect" becomes "thorn" and matches an asset named
            // "ThornEffect". The Replace is case-sensitive, so "thorn effect" becomes
            // "thorneffect" and finds nothing. A null effectName throws here.
            string effectInString = effectName.Replace(" ", "").Replace("Effect", "").ToLower();
            for (int j = 0; j < effectsList.Count; j++)
            {
                // Entries must be non-null, since each entry's name is read. The first match in
                // list order wins when normalized names collide.
                if (effectInString == effectsList[j].name.Replace("Effect", "").ToLower())
                {
                    return effectsList[j];
                }
            }
            // Null means no entry matched; callers have to check for it.
            return null;
        }

    }
}
