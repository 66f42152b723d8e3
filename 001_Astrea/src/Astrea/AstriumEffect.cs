/*
 * A ScriptableObject effect that builds up a stack and, once the stack reaches
 * amountToTriggerAstrium, fires the Astrium payoff. Initialize, ActivateEffect and EffectIncreased
 * all go through the threshold check in EffectIncreased. At or above the threshold, it notifies
 * the Orion omen handler and runs omenLogic with purifyAmount. It then activates the listed
 * effects, advances the achievement counter, removes one threshold's worth of stack and activates
 * the catalyst effect. Below the threshold, only the ordinary feedback plays.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstriumEffect", menuName = "Data/Battle/Effects/Orion/Astrium Effect")]
    public class AstriumEffect : Effect
    {
        [Header("Astrium")]
        [SerializeField] private int amountToTriggerAstrium;
        [SerializeField] private OmenLogic omenLogic;

        [SerializeField] private int purifyAmount;

        [Header("Description")]
        [SerializeField] private Astrea.BattleActions.PurifyAction purifyAction;

        [Header("Catalyst")]
        [SerializeField] PlayerEffectsList playerEffectsList;

        [Header("Effects To Activate On Astrium Triggered")]
        [SerializeField] private Effect[] effectsToActivateOnTickTriggered;

        [Header("Achievement")]
        [SerializeField] AchievementData astriumSpecialistAchievementData;

        public int AmountToTriggerAstrium => amountToTriggerAstrium;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // The trigger text fills two slots of the localized format, with the purify action's
            // description, built from purifyAmount, between them.
            return localizationManager.GetLocalizedWhenReachEffectActivateBaseFormatted(GetAstriumTriggerModifierText(), this, purifyAction.GetActionDescription(purifyAmount), GetAstriumTriggerModifierText());
        }
        private string GetAstriumTriggerModifierText()
        {
            if (!isOnBattleScene)
                return amountToTriggerAstrium.ToString();
            return amountToTriggerAstrium.ToString();
        }
        private int GetAstriumTriggerReducerEffectAmount(bool activateFeedback)
        {
            int result = 0;
            return result;


        }
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            EffectIncreased(effectAmount, effectOwner, source);
        }
        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (effectAmount >= amountToTriggerAstrium)
            {
                // The owner must carry a PlayerEffects component; every later step in this branch
                // goes through it.
                PlayerEffects playerEffects = effectOwner.GetComponent<PlayerEffects>();
                ReferenceSingleton<OrionOmensHandler>.Instance.ActivateAstriumActivatedOmens();
                omenLogic.ActivateOmen(null, purifyAmount);
                for (int i = 0; i < effectsToActivateOnTickTriggered.Length; i++)
                {
                    playerEffects.IsEffectActiveWithActivation(effectsToActivateOnTickTriggered[i]);
                }
                // The run counter only advances while the achievement is locked, once per trigger.
                // With AchievementVariableAmount 10, the tenth trigger unlocks it.
                if (!astriumSpecialistAchievementData.IsUnlocked())
                {
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AstriumActivatedAmount++;
                    if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AstriumActivatedAmount >= astriumSpecialistAchievementData.AchievementVariableAmount)
                    {
                        astriumSpecialistAchievementData.Unlock(true);
                    }
                }
                playerEffects.IsEffectActive(this);
                // Hands the fixed threshold, not the incoming amount, so any excess above the
                // threshold is left for the caller's bookkeeping.
                playerEffects.IsEffectActiveAndDecreaseEffect(this, amountToTriggerAstrium);
                playerEffects.IsEffectActiveWithActivation(playerEffectsList.CatalystEffect);
                PlaySecondEffectActivationSFX();
                SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 3f);
                return;
            }
            // Below the threshold nothing changes here, and only the first-stage sound and VFX
            // play.
            PlayEffectActivationSFX();
            SpawnVFX(GetVFXOwnerPosition(effectOwner), 3f);
        }
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            EffectIncreased(effectAmount, effectOwner, null);
            // The incoming amount is returned unchanged whether or not Astrium fired.
            return effectAmount;
        }
    }
}
