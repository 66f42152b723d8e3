/*
 * Purify action whose counter is how much of one effect the player unit holds. The effect handling
 * (remove, gain through another action, spend) runs once per cast, in BeforePurify or in
 * AfterPurify as modifyEffectsBeforePurify chooses. Paired with that flag, PurifyCounter adds the
 * coming gain during checks and previews.
 */
namespace Astrea.BattleActions
{
    using NaughtyAttributes;
    using UnityEngine;

    [CreateAssetMenu(fileName = "PurifyEffectAmountAction", menuName = "Data/Battle/Battle Actions/Purification Actions/PurifyEffectAmount Action")]
    public class PurifyEffectAmountAction : PurifyCorruptWithMultiplierActions
    {
        [Header("Effect")]
        [SerializeField] protected Effect effect;
        [SerializeField] bool removeEffectAfterUse;
        [SerializeField] bool gainEffect;
        [SerializeField, ShowIf("gainEffect")] BattleAction gainEffectAction;
        [SerializeField, ShowIf("gainEffect")] int gainEffectAmount;
        [SerializeField] bool modifyEffectsBeforePurify;
        [SerializeField] bool spendEffect;
        [SerializeField, ShowIf("spendEffect")] int spendEffectAmount;

        public Effect Effect { get => effect; }
        public bool GainEffect { get => gainEffect; }
        public BattleAction GainEffectAction { get => gainEffectAction; }
        public int GainEffectAmount { get => gainEffectAmount; }
        public bool SpendEffect { get => spendEffect; }
        public int SpendEffectAmount { get => spendEffectAmount; }

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            if (!this.isOnBattleScene)
                return 0;

            int gainEfectAmount = 0;

            // When the gain runs before the purify, checks and previews add gainEffectAmount
            // because the player does not hold it yet; real casts run BeforePurify first, so they
            // read the effect after the gain.
            if (this.gainEffect && this.modifyEffectsBeforePurify && checkConditionToBeCastedOrPreview)
                gainEfectAmount = this.gainEffectAmount;

            // The effect is counted on the player object, not on source.
            return ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActiveGetAmount(effect) + gainEfectAmount;
        }

        protected override void BeforePurify(GameObject source)
        {
            if (modifyEffectsBeforePurify)
                this.ModifyEffects(source);
        }

        protected override void AfterPurify(GameObject source)
        {
            if (!modifyEffectsBeforePurify)
                this.ModifyEffects(source);
        }

        /// <summary>
        /// Steps run in the order remove, gain, spend; each one is skipped unless its flag is set,
        /// and all of them act on the player object.
        /// </summary>
        void ModifyEffects(GameObject source)
        {
            PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

            if (removeEffectAfterUse)
                playerEffects.RemoveEffect(effect);

            if (gainEffect)
                gainEffectAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, gainEffectAmount, source);

            if (spendEffect)
                playerEffects.DecreaseEffect(effect, spendEffectAmount);
        }
    }
}
