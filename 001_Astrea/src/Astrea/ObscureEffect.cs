/*
 * The description wraps the localized description in the after-first-can't-see-meter phrase, and
 * activation only spawns the visual effect and plays the sound. Initialize hides the owner's
 * over-corruption display when the run has at least one entry in CurrentTurnAreaTurnsBattles and
 * the current battle's turn counter is at least 2.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ObscureEffect", menuName = "Data/Battle/Effects/Enemy/Obscure Effect")]
    public class ObscureEffect : Effect
    {
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return localizationManager.GetLocalizedAfterFirstCantSeeMeterBase(GetLocalizedDescription());
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            SpawnVFX(GetVFXOwnerPosition(effectOwner));
            PlayEffectActivationSFX();

            return effectAmount;
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if(ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentTurnAreaTurnsBattles.Count > 0)
            {
                var currentBattle = ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle;
                // For example, an effect added on turn 1 hides nothing here, while one added on
                // turn 2 or later calls ToggleHideOverCorruption(true) at once.
                if (currentBattle.BattleTurnCounter >= 2)
                {
                    effectOwner.GetComponent<CorruptedAnimalEffects>().ToggleHideOverCorruption(true);
                }
            }
        }
    }
}
