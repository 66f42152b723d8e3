/*
 * Reward asset that removes one randomly picked non-starter die from the player's dice pool after
 * a confirm prompt. GetReward picks the die and hands it, along with this reward, to a pooled
 * confirm canvas. ConfirmButtonPressed does the removal, plays the effects and moves to the
 * end-of-battle state. When there are no non-starter dice, the reward ends without a prompt.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using GalreNia;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DestroyRandomNonStarterDieReward", menuName = "Data/Rewards/DestroyRandomNonStarterDieReward", order = 0)]
    public class DestroyRandomNonStarterDieReward : ConfirmReward
    {
	    [SerializeField] GameObject confirmCanvasPrefab;
	    [SerializeField] Sprite confirmCanvasBackgroundSprite;

	    [Header("SFX and VFX")]
	    [SerializeField] EventReference destroyDieSFX;
	    [SerializeField] GameObject destroyDieVFXPrefab;

        public override void GetReward(System.Action OnAfterConfirmingAction = null)
        {
	        ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
	        
	        List<Dice> allNonStarterDice = ReferenceSingleton<AssetsReference>.Instance.DicePool.GetAllDiceExceptSpecificTier(ReferenceSingleton<AssetsReference>.Instance.StarterDieTier);
            // With nothing to destroy, the end-of-battle state is set one frame later and no
            // canvas is shown.
            if (allNonStarterDice.Count == 0) {
                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () => ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse());
                return;
            }
            
            GameObject confirmCanvasObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(confirmCanvasPrefab.name);
            // If the pool has no object for the prefab yet, a pool is created for it and the
            // object is requested again.
            if (confirmCanvasObject == null) {
		        ReferenceSingleton<PoolHandler>.Instance.AddPool(confirmCanvasPrefab);
		        confirmCanvasObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(confirmCanvasPrefab.name);
	        }

	        // The background is set through Initialize before the die is handed over.
	        confirmCanvasObject.GetComponent<ConfirmDiceCanvas>().Initialize(confirmCanvasBackgroundSprite);
	        // The die is picked at random from the non-starter list and passed with this reward to
	        // the canvas.
	        confirmCanvasObject.GetComponent<ConfirmDiceCanvas>().DiceChosenDestroyRandomDiceReward(this, allNonStarterDice.PickRandom());
        }
        
        /// <summary>
        /// Removes one copy of the given die, adds it to the run's destroyed total and ends the
        /// reward by setting the end-of-battle state.
        /// </summary>
        public void ConfirmButtonPressed(Dice dice) {
	        // VFX & SFX
	        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(destroyDieSFX);
	        ReferenceSingleton<VFXHandler>.Instance.SpawnVFX(destroyDieVFXPrefab, new Vector3(0, 0, -10), 4f);
	        
	        ReferenceSingleton<AssetsReference>.Instance.DicePool.DecreaseDiceAmount(dice, 1);
	        ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DiceDestroyedAmount++;

	        ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
        }
    }
}
