/*
 * Moves the discard pool back into the draw pool as a coroutine, so callers yield on
 * ReshuffleDices to wait for it to finish. In battle it first fires every shuffle trigger:
 * miscellaneous omens, the current difficulty level's omen actions, run modifiers, and the shuffle
 * effects of each active unit. It then counts the shuffle, adds the discarded dice that were not
 * just played to the draw pool, clears the discard, and plays one pooled flying-dice animation per
 * gathered entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Variables;
using FMODUnity;
using Astrea.RunModifiers;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ReshuffleDiscardedDicesHandler", menuName = "Data/Battle/Handlers/Reshuffle Discarded Dices Handler")]
    public class ReshuffleDiscardedDicesHandler : ScriptableObject
    {
        [Header("Pools")]
        [SerializeField] private TransformReference discardPoolButtonTransformReference;

        [Header("Receive Dice Animation")]
        [SerializeField] private GameObject receiveDiceAnimationPrefab;

        [Header("SFX")]
        [SerializeField] private EventReference uiDeckShuffleOut;

        public IEnumerator ReshuffleDices(bool duringBattle = true)
        {
            #region Test
            // Passing false skips all these triggers, but the dice still move and the shuffle is
            // still counted.
            if (duringBattle)
            {
                ReferenceSingleton<MiscOmensHandler>.Instance.ActivateOnOnShuffleDicePoolOmenActions();
                ReferenceSingleton<AssetsReference>.Instance.DifficultyLevels.GetCurrentDifficultyLevelOnShuffleDicePoolAction().InteractThroughItems(item =>
                {
                    item.OmenLogic.ActivateOmen(item.ActionFace.BattleAction, item.ActionFace.ActionValue);
                });
                ReferenceSingleton<RunModifiersManager>.Instance.OnShuffleDicePoolRunModifierActions.InteractThroughItems(item =>
                {
                    item.Invoke();
                });

                List<GameObject> activeUnits = ReferenceSingleton<AssetsReference>.Instance.CurrentActiveUnits.GetCurrentActiveUnits();
                for (int i = 0; i < activeUnits.Count; i++)
                {
                    activeUnits[i].GetComponent<UnitEffects>().OnShuffleDicePoolEffects();
                }
            }
            #endregion

            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.ShuffledPoolAmount++;

            for (int i = ReferenceSingleton<AssetsReference>.Instance.Discard.InventoryItems.Count - 1; i >= 0; i--)
            {
                InventoryItem inventoryItem = ReferenceSingleton<AssetsReference>.Instance.Discard.InventoryItems[i];
                // Each discard entry needs to hold a PlayerDice; otherwise the as-cast gives null
                // and reading DiceJustPlayed throws.
                if ((inventoryItem.dice as PlayerDice).DiceJustPlayed == false)
                {
                    ReferenceSingleton<AssetsReference>.Instance.DrawPool.IncreaseDiceAmount(inventoryItem.dice, inventoryItem.amount, false);
                }
            }

            // Gathered before ClearAllDices runs, so the animations below work from the discard
            // contents as they stood at this point.
            List<InventoryItem> discardDiceInvetoryItem = ReferenceSingleton<AssetsReference>.Instance.Discard.GetAllInventoryItemsButJustPlayed().Duplicate();
            ReferenceSingleton<AssetsReference>.Instance.Discard.ClearAllDices(true);

            // Walks the list from the end, so the last entry animates first.
            for (int i = discardDiceInvetoryItem.Count - 1; i >= 0; i--)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiDeckShuffleOut);

                GameObject createdDice = ReferenceSingleton<PoolHandler>.Instance.GetObject(receiveDiceAnimationPrefab.name);
                ReceiveDiceAnimation receiveDiceAnimation = createdDice.GetComponent<ReceiveDiceAnimation>();
                // Each animation starts at the discard button with its z dropped, then is pushed
                // along z to the shared dice-rolling depth.
                createdDice.transform.position = discardPoolButtonTransformReference.value.position.ZeroZ() + Vector3.forward * receiveDiceAnimation.DiceRollingZPosition.Value;

                InventoryItem inventoryItem = discardDiceInvetoryItem[i];
                receiveDiceAnimation.Initialize(BagEnum.DrawPool, inventoryItem.dice, ReferenceSingleton<AssetsReference>.Instance.DrawPool, inventoryItem.amount, false, CompendiumItemState.Discovered);

                receiveDiceAnimation.StartAnimation(true);
                // WaitForSeconds runs on scaled time, so with five entries the staggered launches
                // plus the closing wait take 0.5 + 0.65 = 1.15 seconds at time scale 1, and about
                // half that at time scale 2.
                yield return new WaitForSeconds(.1f);
            }

            ReferenceSingleton<AssetsReference>.Instance.DrawPool.UpdateDicePoolText();
            yield return new WaitForSeconds(.65f);
        }
    }
}
