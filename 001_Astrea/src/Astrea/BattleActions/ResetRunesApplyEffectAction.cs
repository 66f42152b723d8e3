/*
 * Applies an effect action through omen targeting logic and then signals that used runes are
 * reset. Interaction is blocked first through the game state manager. The effect is activated with
 * the cast amount and source and no corruption or purify modifier, and the refresh action's reset
 * event is raised. Last, the manager tries to return to the choose-action state after three
 * frames.
 */
using Astrea.GameElements;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "ResetRunesApplyEffectAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/ResetRunesApplyEffect Action")]
    public class ResetRunesApplyEffectAction : BattleAction {
        [Header("Action Specifics")]
        [SerializeField]
        private BattleAction effectAction;
        [SerializeField]
        private OmenLogic targetToApplyLogic;
        [SerializeField]
        private RefreshAction refreshAction;
        public BattleAction EffectAction {
            get {
                return this.effectAction;
            }
        }
        public RefreshAction RefreshAction {
            get {
                return this.refreshAction;
            }
        }
        public override void CastAmount(int amount, GameObject source) {
            GameStateManager gameStateManagerInstance = ReferenceSingleton<GameStateManager>.Instance;
            // Entered before the effect so no input arrives while it is applied.
            gameStateManagerInstance.TryEnterNoInteractionState();
            // The targeting logic decides where the effect lands; the third argument is null and
            // the modifier is NONE.
            this.targetToApplyLogic.ActivateOmen(this.effectAction, amount, null, source, CorruptionPurifyModifierEnum.NONE, false);
            // The reset event is raised after the effect has been activated, not before.
            this.refreshAction.OnResetUsedRunesPublic.Raise();
            // Returns control to action choice only after a three-frame wait.
            gameStateManagerInstance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
        }
    }
}
