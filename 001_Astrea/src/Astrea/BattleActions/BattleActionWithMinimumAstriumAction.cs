/*
 * Wraps another battle action so that it can only be cast when the player holds enough astrium:
 * either a fixed minimum or an amount equal to the action value, with an optional star requirement
 * checked as well. Every cast path forwards to the wrapped action, then optionally grants astrium
 * to the player, spends the configured astrium cost and runs the base cancel check. When VFX and
 * the VFX delay are both enabled, the forwarded cast is put in a coroutine on the game's actions
 * queue and runs after the sound, the effect and the configured wait. Other actions in this
 * document hold an instance of this class and call CheckAstriumAmount and CheckAstriumCost
 * directly, without casting its wrapped action.
 */
using System;
using System.Collections;
using System.Linq;
using Astrea.GameElements;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "BattleActionWithMinimumAstriumAction", menuName = "Data/Battle/Battle Actions/Orion/BattleActionWithMinimumAstrium Action")]
    public class BattleActionWithMinimumAstriumAction : BattleAction {
        [Header("Minimun Astrium Action")]
        [SerializeField]
        private BattleAction battleAction;
        [SerializeField]
        [HideIf("variableMinimumAstriumAmount")]
        private int minimumAstriumAmount;
        [SerializeField]
        private bool variableMinimumAstriumAmount;
        [SerializeField]
        private int astriumCost;
        [SerializeField]
        private bool disableAstriumCostDescription;
        [SerializeField]
        private bool noActionValueAction;
        [SerializeField]
        [HideIf("noActionValueAction")]
        private int fixedActionValue;
        [SerializeField]
        private bool enableStarRequirementAction;
        [SerializeField]
        [ShowIf("enableStarRequirementAction")]
        private StarRequirementAction starRequirementAction;
        [SerializeField]
        private bool enableGainAstrium;
        [SerializeField]
        [ShowIf("enableGainAstrium")]
        private int gainAstriumAmount;
        [SerializeField]
        [ShowIf("enableGainAstrium")]
        private DefaultEffectAction gainAstriumEffectAction;
        [Header("VFX")]
        [SerializeField]
        private bool enableVFXDelay;
        [SerializeField]
        [ShowIf("enableVFXDelay")]
        private float vfxDelay;
        public BattleAction BattleAction {
            get {
                return this.battleAction;
            }
        }
        public int MinimumAstriumAmount {
            get {
                return this.minimumAstriumAmount;
            }
        }
        public bool VariableMinimumAstriumAmount {
            get {
                return this.variableMinimumAstriumAmount;
            }
        }
        public int AstriumCost {
            get {
                return this.astriumCost;
            }
        }
        public bool DisableAstriumCostDescription {
            get {
                return this.disableAstriumCostDescription;
            }
        }
        public int FixedActionValue {
            get {
                return this.fixedActionValue;
            }
        }
        public bool EnableGainAstrium {
            get {
                return this.enableGainAstrium;
            }
        }
        public int GainAstriumAmount {
            get {
                return this.gainAstriumAmount;
            }
        }
        public DefaultEffectAction GainAstriumEffectAction {
            get {
                return this.gainAstriumEffectAction;
            }
        }
        /// <summary>
        /// The component is looked up again on every access rather than stored.
        /// </summary>
        private PlayerEffects playerEffects {
            get {
                return ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
            }
        }
        /// <summary>
        /// Astrium and the star requirement play no part here; only the wrapped action decides.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum) {
            return this.battleAction.CheckConditionToBeCasted(playerHand, diceOwnerEnum);
        }
        /// <summary>
        /// All three conditions must pass and are evaluated in order: star requirement, astrium,
        /// wrapped action. With a fixed minimum of 3 and 2 astrium held, this returns false without
        /// asking the wrapped action.
        /// </summary>
        public override bool CheckConditionToBeCasted(int actionValue) {
            bool starReqCondition = true;
            if (this.enableStarRequirementAction) {
                starReqCondition = this.starRequirementAction.CheckConditionToBeCasted(actionValue);
            }
            return starReqCondition && this.CheckAstriumAmount(actionValue) && this.battleAction.CheckConditionToBeCasted(actionValue);
        }
        /// <summary>
        /// Public so other actions can reuse only the astrium gate. Example: fixed minimum 2 with 3
        /// held gives true; variable minimum with actionValue 4 and 3 held gives false.
        /// </summary>
        public bool CheckAstriumAmount(int actionValue) {
            int requiredAstriumAmount;
            if (this.variableMinimumAstriumAmount) {
                requiredAstriumAmount = actionValue;
            }
            else {
                requiredAstriumAmount = this.minimumAstriumAmount;
            }
            return this.GetAstriumAmount() >= requiredAstriumAmount;
        }
        private int GetAstriumAmount() {
            return ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerAstriumGetAmount(false);
        }
        /// <summary>
        /// Without both VFX and the delay flag the cast runs at once; otherwise the coroutine is
        /// enqueued first and only then is the queue state entered.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int actionValue, GameObject source) {
            if (this.IsVFXEnabled() && this.enableVFXDelay) {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(this.VFXCoroutine(target, delegate {
                    this.DefaultCastTargetAmount(target, actionValue, source, false);
                }), false);
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }
            this.DefaultCastTargetAmount(target, actionValue, source, false);
        }
        /// <summary>
        /// KarmicExchangeAction passes true so it can run the cancel check itself after its star
        /// ability activation has finished.
        /// </summary>
        protected void DefaultCastTargetAmount(GameObject target, int actionValue, GameObject source, bool ignoreCheckCancelAutoOnDiceCastedOnRuneCasted = false) {
            // Chooses how the wrapped action is cast: no amount, the fixed value, or the incoming
            // value, in that order of priority.
            if (this.noActionValueAction) {
                this.battleAction.CastTarget(target, source);
            }
            else if (this.fixedActionValue > 0) {
                this.battleAction.CastTargetAmount(target, this.fixedActionValue, source);
            }
            else {
                this.battleAction.CastTargetAmount(target, actionValue, source);
            }
            // Astrium is granted before the cost is spent, and both happen after the wrapped
            // action has been cast.
            this.CheckGainAstrium();
            this.CheckAstriumCost();
            if (!ignoreCheckCancelAutoOnDiceCastedOnRuneCasted) {
                base.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            }
        }
        public override void CastAmount(int actionValue, GameObject source) {
            if (this.IsVFXEnabled() && this.enableVFXDelay) {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(this.VFXCoroutine(source, delegate {
                    this.DefaultCastAmount(actionValue, source);
                }), false);
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }
            this.DefaultCastAmount(actionValue, source);
        }
        /// <summary>
        /// Same selection and follow-up steps as the target variant, but without a target, and the
        /// cancel check always runs.
        /// </summary>
        protected void DefaultCastAmount(int actionValue, GameObject source) {
            if (this.noActionValueAction) {
                this.battleAction.Cast(source);
            }
            else if (this.fixedActionValue > 0) {
                this.battleAction.CastAmount(this.fixedActionValue, source);
            }
            else {
                this.battleAction.CastAmount(actionValue, source);
            }
            this.CheckGainAstrium();
            this.CheckAstriumCost();
            base.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
        /// <summary>
        /// Even without the VFX delay the cast is not immediate: interaction is disabled and
        /// DefaultCast runs one frame later.
        /// </summary>
        public override void Cast(GameObject source) {
            if (this.IsVFXEnabled() && this.enableVFXDelay) {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(this.VFXCoroutine(source, delegate {
                    this.DefaultCast(source);
                }), false);
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, delegate {
                this.DefaultCast(source);
            }, false);
        }
        /// <summary>
        /// Always uses the wrapped action's plain Cast; noActionValueAction and fixedActionValue
        /// have no effect on this path.
        /// </summary>
        private void DefaultCast(GameObject source) {
            this.battleAction.Cast(source);
            this.CheckGainAstrium();
            this.CheckAstriumCost();
            base.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
        /// <summary>
        /// Sound and effect start at once, at the owner's position; the deferred cast runs only
        /// after vfxDelay seconds have passed.
        /// </summary>
        private IEnumerator VFXCoroutine(GameObject vfxOwner, Action afterDelayAction) {
            this.PlaySFX();
            this.SpawnVFX(this.GetVFXOwnerPosition(vfxOwner), 4f);
            yield return new WaitForSeconds(this.vfxDelay);
            afterDelayAction();
            yield break;
        }
        /// <summary>
        /// Public so actions that run their own cast logic can still spend the configured astrium.
        /// </summary>
        public void CheckAstriumCost() {
            if (this.astriumCost > 0) {
                if (this.astriumCost == 9) {
                    this.playerEffects.IsPlayerAstriumRemoveEffect();
                    return;
                }
                this.playerEffects.IsPlayerAstriumDecreaseEffect(this.astriumCost);
            }
        }
        /// <summary>
        /// The player is both the target and the source of the astrium gain.
        /// </summary>
        private void CheckGainAstrium() {
            if (this.enableGainAstrium) {
                this.gainAstriumEffectAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, this.gainAstriumAmount, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);
            }
        }
    }
}
