/*
 * Defines per-enemy sound configuration assets. In EnemySFXData each section pairs an enable flag
 * with an FMOD event or a delay, and the inspector shows a value only while its flag is set.
 * Callers read flags and values through the read-only properties and decide what to play.
 * Over-corruption can instead be handed to a CustomEnemySFXData asset, whose virtual hook a
 * subclass such as AtrociousDecimatorCustomEnemySFXData overrides to choose a sound from game
 * state.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "AtrociousDecimatorCustomEnemySFXData", menuName = "Data/SFX/AtrociousDecimatorCustomEnemySFXData")]
    public class AtrociousDecimatorCustomEnemySFXData : CustomEnemySFXData {
        /// <summary>
        /// Shared runtime set of corrupted animals; the override looks only at its first active
        /// entry.
        /// </summary>
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private HatchingChrysalisEffect hatchingChrysalisEffect;
        [SerializeField] private EventReference overCorrupt;
        [SerializeField] private EventReference cocoonOverCorrupt;

        /// <summary>
        /// Plays cocoonOverCorrupt when the first active corrupted animal has
        /// hatchingChrysalisEffect active, otherwise overCorrupt. It needs at least one active
        /// corrupted animal, since First throws on an empty sequence, and that animal must carry a
        /// UnitEffects component.
        /// </summary>
        public override void PlayCustomOverCorruptionSFX() {
            if (currentCorruptedAnimals.activeCorruptedAnimals.First().GetComponent<UnitEffects>().IsEffectActive(hatchingChrysalisEffect, false, true)) {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(cocoonOverCorrupt);
            } else {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(overCorrupt);
            }
        }
    }

    [CreateAssetMenu(fileName = "EnemySFXData", menuName = "Data/SFX/EnemySFXData")]
    public class EnemySFXData : SFXData {        
        [Header("Enemy Attack SFX")]
        [SerializeField] private bool enableEnemyAttack;
        [SerializeField, ShowIf(nameof(enableEnemyAttack))] private EventReference enemyAttack;
        [SerializeField] private bool enableEnemyAttackDelay;
        [SerializeField, ShowIf(nameof(enableEnemyAttackDelay))] private float enemyAttackDelay;

        /// <summary>
        /// Two-level toggle: the delay flag is shown only while the skill SFX flag is on, and the
        /// delay value only while the delay flag is on.
        /// </summary>
        [SerializeField] private bool enableEnemyOverCorruptAttackSkillSFX;
        [SerializeField, ShowIf(nameof(enableEnemyOverCorruptAttackSkillSFX))] private EventReference enemyOverCorruptAttackSkillSFX;
        [SerializeField, ShowIf(nameof(enableEnemyOverCorruptAttackSkillSFX))] private bool enableEnemyOverCorruptAttackSkillDelay;
        [SerializeField, ShowIf(nameof(enableEnemyOverCorruptAttackSkillDelay))] private float enemyOverCorruptAttackSkillDelay;

        [Header("Over Corrupt SFX")]
        [SerializeField] private bool enableOverCorrupt;
        [SerializeField, ShowIf(nameof(enableOverCorrupt))] private EventReference overCorrupt;

        /// <summary>
        /// Holds an asset whose PlayCustomOverCorruptionSFX can supply the over-corruption sound.
        /// Here the flag only controls inspector visibility; it is exposed for callers to check.
        /// </summary>
        [SerializeField] private bool enableCustomOverCorrupt;
        [SerializeField, ShowIf(nameof(enableCustomOverCorrupt))] private CustomEnemySFXData customEnemySFXData;

        [Header("Start of Battle SFX")]
        [SerializeField] private bool enableStartOfBattle;
        [SerializeField, ShowIf(nameof(enableStartOfBattle))] private EventReference startOfBattle;

        [Header("Purified SFX")]
        [SerializeField] private bool enablePurified;
        [SerializeField, ShowIf(nameof(enablePurified))] private EventReference purified;
        /// <summary>
        /// Always visible, unlike the event fields, and only exposed through
        /// DisableGenericPurifiedSFX; this class plays nothing based on it.
        /// </summary>
        [SerializeField] private bool disableGenericPurifiedSFX;

        [Header("Purified Run Away SFX")]
        [SerializeField] private bool enablePurifiedRunAway;
        [SerializeField, ShowIf(nameof(enablePurifiedRunAway))] private EventReference purifiedRunAway;

        [Header("Vanish SFX")]
        [SerializeField] private bool enableVanish;
        [SerializeField, ShowIf(nameof(enableVanish))] private EventReference vanish;

        public bool EnableEnemyAttack => enableEnemyAttack;

        public bool EnableEnemyAttackDelay => enableEnemyAttackDelay;

        public float EnemyAttackDelay => enemyAttackDelay;

        public bool EnableEnemyOverCorruptAttackSkillSFX => enableEnemyOverCorruptAttackSkillSFX;

        public EventReference EnemyOverCorruptAttackSkillSFX => enemyOverCorruptAttackSkillSFX;

        public bool EnableEnemyOverCorruptAttackSkillDelay => enableEnemyOverCorruptAttackSkillDelay;

        public float EnemyOverCorruptAttackSkillDelay => enemyOverCorruptAttackSkillDelay;

        public bool EnableOverCorrupt => enableOverCorrupt;

        public EventReference OverCorrupt => overCorrupt;

        public bool EnableCustomOverCorrupt => enableCustomOverCorrupt;

        public CustomEnemySFXData CustomEnemySFXData => customEnemySFXData;

        public bool EnableStartOfBattle => enableStartOfBattle;

        public EventReference StartOfBattle => startOfBattle;

        public bool EnablePurified => enablePurified;

        public EventReference Purified => purified;

        public bool DisableGenericPurifiedSFX => disableGenericPurifiedSFX;

        public bool EnablePurifiedRunAway => enablePurifiedRunAway;

        public EventReference PurifiedRunAway => purifiedRunAway;

        public bool EnableVanish => enableVanish;

        public EventReference Vanish => vanish;

        /// <summary>
        /// Plays enemyAttack through the shared SFX handler whatever enableEnemyAttack is set to;
        /// the flag is left for callers to check.
        /// </summary>
        [Button]
        public void PlayEnemyAttackSFX() {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemyAttack);
        }
    }
}
