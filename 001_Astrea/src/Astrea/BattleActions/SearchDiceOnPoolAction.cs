/*
 * Lets the player pick a die from a pool shown in a panel, reshuffling the discard pile into the
 * bag first when the pool is empty. Cast rechecks immobilization and the cast condition.
 * AfterCheckConditionToBeCasted then queues a coroutine that waits out the corruption update and
 * queues the search coroutine. That coroutine either reshuffles or waits 0.4 seconds, and both
 * paths end in ShowSearchDicePanel. The panel receives a trimmed copy of the pool after this
 * action is stored in searchDiceOnPoolActionReference; DiceChosen is left for subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Events;
using GalreNia;
using NaughtyAttributes;
using GalreNia.Sound;
using GalreNia.Variables;

namespace Astrea.BattleActions
{
    public class SearchDiceOnPoolAction : BattleAction
    {
        [Header("SearchDiceOnPoolAction Specifics")]
        [SerializeField] protected PlayerDiceInventoryData poolToChooseFrom = null;
        [SerializeField] private PlayerDiceInventoryData discardPool = null;

        [SerializeField] private PlayerDiceInventoryDataEvent OnShowChooseDiceOnPoolCanvas = null;
        [SerializeField] protected VoidEvent OnHideSearchDiceOnPoolCanvas = null;
        [SerializeField] private BattleActionReference searchDiceOnPoolActionReference = null;

        [SerializeField] private ReshuffleDiscardedDicesHandler reshuffleDiscardedDicesHandler = null;

        [SerializeField] private GameObject searchPanelPrefab = null;
        [SerializeField] private GameObjectReference searchPanelReference = null;
        [SerializeField] private CameraReference dicePreviewCameraReference = null;
        /// <summary>
        /// Immobilization is checked against the player object only for the player owner; other
        /// owners pass null. When the pool is the discard pool, only it counts. Otherwise a die in
        /// either the pool or the discard pile is enough, because an empty pool gets reshuffled
        /// from the discard pile.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if(CheckImmobilized(diceOwnerEnum == DiceOwnerEnum.PLAYER ? ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject : null))
                return false;

            if (IsVoidSeek())
                return poolToChooseFrom.GetDicesAmount() > 0;

            return poolToChooseFrom.GetDicesAmount() > 0 || discardPool.GetDicesAmount() > 0;
        }

        /// <summary>
        /// True when the same asset is assigned to both pool fields.
        /// </summary>
        public bool IsVoidSeek()
        {
            return poolToChooseFrom == discardPool;
        }

        /// <summary>
        /// Any non-player source returns false here; the player is checked through its
        /// PlayerEffects.
        /// </summary>
        private bool CheckImmobilized(GameObject source)
        {
            if (!ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                return false;
            return ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerImmobilized(true);
        }

        public override void Cast(GameObject source)
        {
            if (CheckImmobilized(source))
                return;

            // The owner is the player for the player source and the companion for any other
            // source; the condition is checked as not from hand.
            DiceOwnerEnum diceOwnerEnum = DiceOwnerEnum.PLAYER;
            if (!ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                diceOwnerEnum = DiceOwnerEnum.COMPANION;

            if(!CheckConditionToBeCasted(false, diceOwnerEnum))
                return;

            AfterCheckConditionToBeCasted();
        }

        protected virtual void AfterCheckConditionToBeCasted()
        {
            // An active CorruptedSoulActivated flag consumes this cast: the flag is cleared and
            // nothing is queued.
            if (ReferenceSingleton<BattleHandler>.Instance.CorruptedSoulActivated)
            {
                ReferenceSingleton<BattleHandler>.Instance.CorruptedSoulActivated = false;
                return;
            }

            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(BeforeSearchDiceOnPoolActionCoroutine());
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        private IEnumerator BeforeSearchDiceOnPoolActionCoroutine()
        {
            // Waits one frame more than the corruption update; for example, a
            // FramesToWaitToUpdateCorruption of 2 waits 3 frames.
            yield return InvokeAlternatives.WaitForFrames(ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1);

            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(SearchDiceOnPoolActionCoroutine());
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        private IEnumerator SearchDiceOnPoolActionCoroutine()
        {
            yield return InvokeAlternatives.WaitOneFrame();

            // Reshuffles only when the pool is not the discard pool, holds nothing besides
            // just-played dice, and no shuffle is already running. It then ends, since
            // ReshuffleDiscardIntoBag shows the panel itself.
            if (poolToChooseFrom != discardPool && poolToChooseFrom.GetDicesAmountWithoutDiceJustPlayed() == 0 && !ReferenceSingleton<DiceDrawingHandler>.Instance.ShufflingDice)
            {
                yield return ReshuffleDiscardIntoBag();
                yield break;
            }

            if (!BeforeShowSearchDicePanelCheck())
                yield break;

            yield return new WaitForSeconds(0.4f);
            ShowSearchDicePanel();
        }

        /// <summary>
        /// Shows the panel only if the pool has dice besides those just played and an enemy is
        /// active; subclasses can add conditions.
        /// </summary>
        protected virtual bool BeforeShowSearchDicePanelCheck()
        {
            if (poolToChooseFrom.GetDicesAmountWithoutDiceJustPlayed() == 0)
                return false;

            if (!ReferenceSingleton<BattleHandler>.Instance.CurrentCorruptedAnimals.IsAnyEnemyActive())
                return false;

            return true;
        }

        private IEnumerator ReshuffleDiscardIntoBag()
        {
            // ShufflingDice stays set for the whole reshuffle, so the search coroutine skips
            // starting another one meanwhile.
            ReferenceSingleton<DiceDrawingHandler>.Instance.ShufflingDice = true;
            yield return reshuffleDiscardedDicesHandler.ReshuffleDices(true);
            ReferenceSingleton<DiceDrawingHandler>.Instance.ShufflingDice = false;

            yield return new WaitForSeconds(0.4f);

            if (!BeforeShowSearchDicePanelCheck())
                yield break;

            ShowSearchDicePanel();
        }

        private void ShowSearchDicePanel()
        {
            // A final recheck: with no dice besides those just played, control returns to the
            // choose-action state and no panel opens.
            if(this.poolToChooseFrom.GetDicesAmountWithoutDiceJustPlayed() == 0)
            {
                ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState();
                return;
            }

            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ChooseDiceOnPoolState);

            // The panel is taken from PoolHandler by prefab name. On first use the pool is
            // created, and only then is the canvas camera assigned.
            searchPanelReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(searchPanelPrefab.name);
            if (searchPanelReference.value == null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(searchPanelPrefab);
                searchPanelReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(searchPanelPrefab.name);
                searchPanelReference.value.GetComponent<Canvas>().worldCamera = dicePreviewCameraReference.value;
            }

            searchDiceOnPoolActionReference.SetValue(this);
            // The copy has its change events cleared and its just-played dice removed; those edits
            // are made on the copy, not on this.poolToChooseFrom.
            PlayerDiceInventoryData poolToChooseFrom = Instantiate(this.poolToChooseFrom);
            poolToChooseFrom._OnDicePoolChange = null;
            poolToChooseFrom._OnDicePoolChangeNoShake = null;
            poolToChooseFrom.RemoveAllJustPlayedDice();
            OnShowChooseDiceOnPoolCanvas.Raise(poolToChooseFrom);
        }

        /// <summary>
        /// Empty in the base; subclasses act on the chosen die.
        /// </summary>
        public virtual void DiceChosen(Dice dice)
        {

        }
    }
}
