/*
 * Holds the timing and prefab for the dice-gain animation and plays it as a coroutine. The main
 * overload first invokes startAction and, unless dontIncreaseDiceAmount is set, adds every die to
 * the inventory. It then plays one pooled ReceiveDiceAnimation per die at spawnPosition and
 * finally invokes endAction. The shorter overload runs the main one on CoroutineHandler with
 * Vector3.zero and yields on it. An empty list runs startAction then endAction with no waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainDiceAnimation", menuName = "Data/Rewards/GainDiceAnimation", order = 0)]
    public class GainDiceAnimation : ScriptableObject
    {
        public float TimeBetweenDice => timeBetweenDice;
        [Header("Animation")]
        [SerializeField] private float timeBeforeReceivingAnimation;
        [SerializeField] private float timeBetweenDice;

        [Header("Prefab")]
        [SerializeField] private GameObject receiveDiceAnimationPrefab;


        public IEnumerator GetRewards(List<Dice> diceToGainList, PlayerDiceInventoryData playerDiceInventoryData, 
            Action startAction, Action endAction, bool ignoreTimeBeforeReceivingAnimation = false, 
            bool dontIncreaseDiceAmount = false)
        {
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(GetRewards(diceToGainList, playerDiceInventoryData, startAction, endAction, Vector3.zero, 
                ignoreTimeBeforeReceivingAnimation, dontIncreaseDiceAmount));
        }

        public IEnumerator GetRewards(List<Dice> diceToGainList, PlayerDiceInventoryData playerDiceInventoryData, 
            Action startAction, Action endAction, Vector3 spawnPosition, bool ignoreTimeBeforeReceivingAnimation = false, 
            bool dontIncreaseDiceAmount = false)
        {
            startAction?.Invoke();
            // The inventory is updated for all dice before any animation plays, so it is already
            // complete while the animations run.
            if (!dontIncreaseDiceAmount)
            {
                for (int i = 0; i < diceToGainList.Count; i++)
                {
                    playerDiceInventoryData.IncreaseDiceAmount(diceToGainList[i]);
                }
            }

            for (int i = 0; i < diceToGainList.Count; i++)
            {
                GameObject objectReceiveDiceAnimation = ReferenceSingleton<PoolHandler>.Instance.GetObject(
                    receiveDiceAnimationPrefab.name, spawnPosition);
                
                ReceiveDiceAnimation receiveDiceAnimation = objectReceiveDiceAnimation.GetComponent<ReceiveDiceAnimation>();
                // Each animation represents a single die, so a duplicate die in the list gets its
                // own animation.
                receiveDiceAnimation.Initialize(BagEnum.DicePool,diceToGainList[i], playerDiceInventoryData, 1, false, CompendiumItemState.Discovered);
                // The lead-in wait applies only before the first die. For example, with 3 dice, a
                // 0.5 s lead-in and 0.2 s between dice, animations start at 0.5, 0.7 and 0.9 s,
                // and endAction runs at 1.1 s.
                if (i == 0 && !ignoreTimeBeforeReceivingAnimation)
                {
                    yield return new WaitForSeconds(timeBeforeReceivingAnimation);
                }
                receiveDiceAnimation.StartAnimation();
                yield return new WaitForSeconds(timeBetweenDice);
            }

            endAction?.Invoke();
        }
    }
}
