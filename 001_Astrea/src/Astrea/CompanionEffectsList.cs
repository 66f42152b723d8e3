/*
 * Holds one reference to each companion effect asset and hands them out through read-only
 * properties, so other code can reach them from this single list. The Inspector headers group the
 * slots by the battle moment that uses them. Slots are filled only in the Inspector; nothing here
 * sets them at runtime. Several slots share a type, such as the four link slots and the three
 * overflow-typed slots, so callers tell them apart by which property they read, not by type.
 */
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Adds an entry under Data/Battle/Effects in the Create Asset menu, so the list is made as an
    /// asset and then assigned wherever the effects are needed.
    /// </summary>
    [CreateAssetMenu(fileName = "CompanionEffectsList", menuName = "Data/Battle/Effects/CompanionEffectsList", order = 0)]
    public class CompanionEffectsList : ScriptableObject
    {
        [Header("On Start Turn Effects")]
        [SerializeField] private PulseEffect dischargeEffect;
        [SerializeField] private AutoTurretEffect autoTurretEffect;
        [SerializeField] private ShadowyReflectionEffect shadowyReflectionEffect;
        [Header("On End Turn Effects")]
        [SerializeField] private HealbotEffect healbotEffect;
        [Header("End Turn Decrease Effects")]
        [SerializeField] private BoostEffect boostEffect;
        [SerializeField] private OptimizeEffect optimizeEffect;
        [Header("Link Effects")]
        [SerializeField] private HeveliusLinkEffect thornLinkEffect;
        [SerializeField] private HeveliusLinkEffect skinLinkEffect;
        [SerializeField] private HeveliusLinkEffect empowerLinkEffect;
        [SerializeField] private HeveliusLinkEffect boostLinkEffect;
        [Header("Completely Corrupted Effects")]
        [SerializeField] private AreaPurifyCorruptEffect corruptionBlastEffect;
        [SerializeField] private AreaPurifyCorruptEffect randiantBombEffect;
        [Header("Overpurify Overcorrupt Effects")]
        [SerializeField] private PurificationCorruptionOverflowEffect purificationOverflowEffect;
        [SerializeField] private PurificationCorruptionOverflowEffect corruptionOverflowEffect;
        [Header("On Rune Played Effects")]
        [SerializeField] private PurificationCorruptionOverflowEffect astralEmpowerEffect;
        [Header("MultiphaseEffect")]
        [SerializeField] private MultiphaseEffect multiphaseEffect;
        [Header("OnShuffleDicePool")]
        [SerializeField] private ExpelEffect expelEffect;
        [Header("Misc")]
        [SerializeField] private LockOnEffect lockOnEffect;

        /// <summary>
        /// Getter-only properties: each returns its serialized field unchanged, and a slot left
        /// empty in the Inspector comes back as null.
        /// </summary>
        public PulseEffect DischargeEffect => dischargeEffect;
        public AutoTurretEffect AutoTurretEffect => autoTurretEffect;
        public ShadowyReflectionEffect ShadowyReflectionEffect => shadowyReflectionEffect;
        public HealbotEffect HealbotEffect => healbotEffect;
        public BoostEffect BoostEffect => boostEffect;
        public OptimizeEffect OptimizeEffect => optimizeEffect;
        public HeveliusLinkEffect ThornLinkEffect => thornLinkEffect;
        public HeveliusLinkEffect SkinLinkEffect => skinLinkEffect;
        public HeveliusLinkEffect EmpowerLinkEffect => empowerLinkEffect;
        public HeveliusLinkEffect BoostLinkEffect => boostLinkEffect;
        public AreaPurifyCorruptEffect CorruptionBlastEffect => corruptionBlastEffect;
        public AreaPurifyCorruptEffect RandiantBombEffect => randiantBombEffect;
        public PurificationCorruptionOverflowEffect PurificationOverflowEffect => purificationOverflowEffect;
        public PurificationCorruptionOverflowEffect CorruptionOverflowEffect => corruptionOverflowEffect;
        public PurificationCorruptionOverflowEffect AstralEmpowerEffect => astralEmpowerEffect;
        public MultiphaseEffect MultiphaseEffect => multiphaseEffect;
        public ExpelEffect ExpelEffect => expelEffect;
        public LockOnEffect LockOnEffect => lockOnEffect;
    }
}
