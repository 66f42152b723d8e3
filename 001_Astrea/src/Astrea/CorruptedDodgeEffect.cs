using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedDodgeEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedDodge Effect")]
    public class CorruptedDodgeEffect : Effect
    {
        [Header("Counter Effects")]
        [SerializeField] private CorruptedRiposteEffect corruptedRiposteEffect;
        [SerializeField] private CorruptedCriticalEffect corruptedCriticalEffect;
        [SerializeField] private int corruptedCriticalEffectAmount;

        [SerializeField] private int decreaseCorruptedDodgeAmount;

        [System.NonSerialized] private int startingAmount;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // {0} is the chance, {5} the dodge value the effect starts with.
            return Smart.Format(GetLocalizedDescription(), amount,//{0} si sigue en la posicion d la primera bola, la mas izq
                localizationManager.GetLocalizedThenDecreaseEffect(this, decreaseCorruptedDodgeAmount, false).RemoveLast(),//{1}al reducir tu esquive
                corruptedCriticalEffect.GetEffectName(),//{2} nombre crit
                corruptedCriticalEffectAmount,//{3} cantidad crit
                localizationManager.GetLocalizedAtTheEndOfEnemiesTurn(false),//{4} al final del turno enemigo
                startingAmount//{5} al iniciar DodgeAmount
                ) + AppendedDescription();
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            hideEffectValue = false;
            startingAmount = effectAmount;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            hideEffectValue = false;

            // Tops the effect back up to startingAmount after it was reduced: start 100, now 75,
            // adds 25.
            if (startingAmount - effectAmount > 0)//reducir dodge
            {
                effectOwner.GetComponent<UnitEffects>().AddEffect(this, startingAmount - effectAmount, false, false);
            }

            Debug.Log("DODGE PURIFY************" + effectOwner.GetComponent<UnitEffects>().IsEffectActiveGetAmount(this, false));
            return effectAmount;
        }

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, GetNumberToReplaceWithX(), corruptedCriticalEffectAmount);
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), amount, corruptedCriticalEffectAmount);
        }

        public bool CheckDodgePurify(int chanceAmount, UnitEffects unitEffects, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            //need the source because of the botchaoticheal effect
            if (source == null || ReferenceSingleton<BattleHandler>.Instance.IsSourceEnemy(source) || corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.PIERCE)
                return false;//this is in case the corruption doesnt come from a dice from a player.
                             //si la fuente es undefined(Curse) no se activa esto

            if (RandomUtilities.RandomChance(chanceAmount))
            {
                DodgeTriggered(unitEffects, source);

                // At exactly 25% the value is hidden after a dodge.
                if (chanceAmount == 25)//el 100 tiene el probability
                    hideEffectValue = true;

                // The drop of 25 must match the chance step that other dice effects rely on, or
                // the dodge could trigger twice in one activation.
                unitEffects.IsEffectActiveAndDecreaseEffect(this, 25);//decrese 25 porfsino me vuelve a triggerid en el feron q une dice teef y dice activated efefctas, esto queda dentro de esta chance, si cambio esto my importtante que tambien cambie eso!
                SpawnVFX(GetVFXOwnerPosition(unitEffects.gameObject), 2);
                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }
                return true;
            }

            return false;
        }

        public void DodgeTriggered(UnitEffects unitEffects, GameObject source)
        {
            // Critical and riposte are granted only if the unit already has corruption; at zero
            // the dodge still counts but gives nothing.
            if(unitEffects.GetComponent<CorruptionStats>().CurrentCorruption > 0)
            {
                unitEffects.AddEffect(corruptedCriticalEffect, corruptedCriticalEffectAmount);
                unitEffects.IsEffectActiveWithActivationWithSource(corruptedRiposteEffect, source);
            }
        }
    }
}
