/*
 * Gathers the scene's run-wide objects, data assets, dice tiers, characters, cameras and tags into
 * one singleton component, so other code can reach them through read-only properties instead of
 * holding its own references. Every field is serialized and set in the inspector, and the class
 * itself never assigns or checks them. A slot left empty in the scene therefore comes back as null
 * from its property. Setting a field here is the only way to change what the whole program sees
 * for that entry.
 */
using UnityEngine;
using GalreNia.Variables;
using Astrea.DailyRun;
using Astrea.RunModifiers;
using Astrea.BattleActions;

namespace Astrea
{
    /// <summary>
    /// The singleton access comes from ReferenceSingleton&lt;AssetsReference&gt;, so callers use
    /// AssetsReference.Instance-style access as that base defines it rather than finding this
    /// component in the scene.
    /// </summary>
    public class AssetsReference : ReferenceSingleton<AssetsReference>
    {
        [Header("Assets")]
        [SerializeField] private GameController gameController;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private PlayerRunData playerRunData;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        [SerializeField] private PlayerRunStats playerRunStats;
        [SerializeField] private DailyRunHandler dailyRunHandler;
        [SerializeField] private RunModifiersHandler runModifiersHandler;
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens;
        /// <summary>
        /// The pool, draw pool and discard are three separate assets of the same
        /// PlayerDiceInventoryData type, so wiring the same asset into two slots would make those
        /// collections share one inventory.
        /// </summary>
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private PlayerDiceInventoryData drawPool;
        [SerializeField] private PlayerDiceInventoryData discard;
        [SerializeField] private DifficultyLevels difficultyLevels;
        [SerializeField] private AllPlayerDicesList allPlayerDicesList;
        [SerializeField] private AchievementsList achievementsList;
        [SerializeField] private IndigoRiteAction indigoRiteAction;
        [SerializeField] private RerollAction rerollAction;
        /// <summary>
        /// A single DifficultyLevel kept apart from the DifficultyLevels collection above, so code
        /// can name this one level directly.
        /// </summary>
        [SerializeField] private DifficultyLevel anomalyLevel;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;

        [Header("Rewards")]
        [SerializeField] private DiceReward diceReward;
        [SerializeField] private CompanionReward companionReward;

        [Header("Dice Tiers")]
        [SerializeField] private DiceTier epicDiceTier;
        [SerializeField] private DiceTier starterDieTier;
        [SerializeField] private DiceTier hexDieTier;
        [SerializeField] private DiceTier safeDieTier;
        [SerializeField] private DiceTier riskyDieTier;

        [Header("Character")]
        [SerializeField] private Character cellarius;
        /// <summary>
        /// A Character asset referenced under the name "any", exposed as the Any property next to
        /// the named character.
        /// </summary>
        [SerializeField] private Character any;

        [Header("Camera")]
        [SerializeField] private CameraReference mainCameraReference;
        [SerializeField] private CameraReference dicePreviewCameraReference;

        [Header("Tags")] 
        [SerializeField] private UnforgeableTag unforgeableTag;
        [SerializeField] private Tag lockedTag;
        [SerializeField] private Tag timelessTag;

        /// <summary>
        /// Each property below only returns its serialized field, with no lazy loading or null
        /// check.
        /// </summary>
        public GameController GameController => gameController;

        public MapHandler MapHandler => mapHandler;

        public SaveSystem SaveSystem => saveSystem;

        public PlayerRunData PlayerRunData => playerRunData;

        public CurrentCorruptedAnimals CurrentCorruptedAnimals => currentCorruptedAnimals;

        public CurrentCompanions CurrentCompanions => currentCompanions;

        public CurrentActiveUnits CurrentActiveUnits => currentActiveUnits;

        public PlayerRunStats PlayerRunStats => playerRunStats;

        public DailyRunHandler DailyRunHandler => dailyRunHandler;

        public RunModifiersHandler RunModifiersHandler => runModifiersHandler;

        public PlayerCurrentOmens PlayerCurrentOmens => playerCurrentOmens;

        public PlayerDiceInventoryData DicePool => dicePool;

        public PlayerDiceInventoryData DrawPool => drawPool;

        public PlayerDiceInventoryData Discard => discard;

        public DifficultyLevels DifficultyLevels => difficultyLevels;

        public AllPlayerDicesList AllPlayerDicesList => allPlayerDicesList;

        public AchievementsList AchievementsList => achievementsList;

        public IndigoRiteAction IndigoRiteAction => indigoRiteAction;

        public RerollAction RerollAction => rerollAction;

        public DifficultyLevel AnomalyLevel => anomalyLevel;

        public DicesRewardsListsList DicesRewardsListsList => dicesRewardsListsList;

        public DiceReward DiceReward => diceReward;

        public CompanionReward CompanionReward => companionReward;

        public DiceTier EpicDiceTier => epicDiceTier;

        public DiceTier StarterDieTier => starterDieTier;

        public DiceTier HexDieTier => hexDieTier;

        public DiceTier SafeDieTier => safeDieTier;

        public DiceTier RiskyDieTier => riskyDieTier;

        public Character Cellarius => cellarius;

        public Character Any => any;

        public CameraReference MainCameraReference => mainCameraReference;

        public CameraReference DicePreviewCameraReference => dicePreviewCameraReference;

        public UnforgeableTag UnforgeableTag => unforgeableTag;

        public Tag LockedTag => lockedTag;

        public Tag TimelessTag => timelessTag;
    }
}
