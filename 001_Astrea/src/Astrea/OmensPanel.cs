/*
 * Keeps the omen tiles under this transform in step with PlayerCurrentOmens. RuntimeOmens lists
 * the omens the player owns, and ActiveOmens lists the spawned OmenInstance tiles.
 * OnInitializeOmensPanel rebuilds the tiles from RuntimeOmens, the reward methods add to both
 * lists, and the destroy methods pool a tile after its shake. Around each change,
 * FlexibleGridLayout is enabled and then disabled a frame later, so the grid lays out once and
 * then stays fixed.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class OmensPanel : MonoBehaviour
    {
        /// <summary>
        /// Seconds from starting the gain VFX to spawning the tile; the shop fade-in and the
        /// event-panel update reuse this delay.
        /// </summary>
        [SerializeField] private float vfxDelay = 2f;
        
        [Header("Resettable SOs")]
        [SerializeField] private BoolReference shuffleOmenActiveBoolReference;
        
        [Header("Components")]
        [SerializeField] private GameObject omenInstancePrefab;
        [SerializeField] PlayerCurrentOmens playerCurrentOmens;
        [SerializeField] private FlexibleGridLayout flexibleGridLayout;
        
        [Header("Events")]
        [SerializeField] private BoolEvent OnFadeEpicShopCanvas;
        [SerializeField] private VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel;
        
        [Header("VFX")]
        [SerializeField] private GameObject gainingBlessingVFX;

        public void OnInitializeOmensPanel()
        {
            InitializeOmenHandlers();
            InitializeOmens();
        }

        private void InitializeOmenHandlers()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.InitializeOmenHandler();
            // The shuffle flag is reset on every panel initialization.
            shuffleOmenActiveBoolReference.SetValue(false);
        }

        private void InitializeOmens()
        {
            // Only the tile list is rebuilt; RuntimeOmens remains the source of which omens exist.
            playerCurrentOmens.ActiveOmens.Clear();
                        
            for (int i = 0; i < playerCurrentOmens.RuntimeOmens.Count; i++)
            {
                SpawnOmen(playerCurrentOmens.RuntimeOmens[i]);
            }
            
            // The grid keeps control for one frame so the new tiles get positioned, then it is
            // switched off.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                flexibleGridLayout.enabled = false;
            });
        }

        private void SpawnOmen(RuntimeOmenData runtimeOmenData)
        {
            OmenData omenData = runtimeOmenData.OmenData;
            
            // The data is reset, then Initialize sets the stored runtime counter, so that value
            // wins: RestartCounter followed by SetCounter(3) leaves 3.
            omenData.RestartCounter(); 
            omenData.ToggleAlreadyUsed(false);
            
            OmenInstance omenInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(omenInstancePrefab.name, transform)
                .GetComponent<OmenInstance>();
            omenInstance.Initialize(omenData, runtimeOmenData.OmenCounter);

            // Links both ways: the instance holds the data and the data receives its instance.
            omenData.Initialize(omenInstance);
            
            playerCurrentOmens.ActiveOmens.Add(omenInstance);
        } 

        public void OnDestroyRandomOmen()
        {
            // The pick works on a copy; the player's list changes only inside the shake callback.
            List<RuntimeOmenData> availableOmenDatasInPlayerActiveOmens =
                playerCurrentOmens.RuntimeOmens.Duplicate();

            RuntimeOmenData omenToDestroy =
                availableOmenDatasInPlayerActiveOmens.PickRandom(true);

            for (int i = 0; i < playerCurrentOmens.ActiveOmens.Count; i++)
            {
                OmenInstance omenInstance = playerCurrentOmens.ActiveOmens[i];
                // Matches by OmenData reference and stops at the first tile found.
                if (omenInstance.OmenData == omenToDestroy.OmenData)
                {
                    omenInstance.DestroyOmen(() =>
                    {
                        // All removal waits until the shake finishes, so the tile stays visible
                        // while it shakes.
                        ReferenceSingleton<PoolHandler>.Instance.StoreObject(omenInstance.gameObject);
                        playerCurrentOmens.ActiveOmens.Remove(omenInstance);
                        playerCurrentOmens.RuntimeOmens.Remove(omenToDestroy);
                        omenInstance.OmenData.OmenRemoved();
                        
                        // The grid is re-enabled for one frame to close the gap left by the
                        // removed tile.
                        flexibleGridLayout.enabled = true;
                        InvokeAlternatives.InvokeAfterFrame(this, () =>
                        {
                            flexibleGridLayout.enabled = false;
                        });
                    });

                    return;
                }
            }
        }

        public void OnOmenRewardChosen(OmenData omenData)
        {
            // Wrapped in a closure so spawning can run at once or after the VFX delay.
            Action spawnOmenAction = () =>
            {
                flexibleGridLayout.enabled = true;  
                
                RuntimeOmenData runtimeOmenData = new RuntimeOmenData(omenData);
                SpawnOmen(runtimeOmenData);
                
                // The new entry joins RuntimeOmens after its tile exists, so this omen is already
                // in ActiveOmens by then.
                playerCurrentOmens.RuntimeOmens.Add(runtimeOmenData);

                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    flexibleGridLayout.enabled = false;
                });
            };
            
            // With VFX on and reward animation allowed, the blessing VFX plays and spawning waits
            // vfxDelay; otherwise the tile appears immediately.
            if (VFXHandler.Instance.IsVFXEnabled() && ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation == false)
            {
                VFXHandler.Instance.GetVFX(gainingBlessingVFX, 4f).GetComponent<GainingBlessingVFX>()
                    .Initialize(omenData);
                
                InvokeAlternatives.Invoke(this, vfxDelay, () => { spawnOmenAction(); });
            }
            else
            {
                spawnOmenAction();
            }
        }

        public void OnOmenRewardChosenShop(OmenData omenData)
        {
            if (VFXHandler.Instance.IsVFXEnabled() && ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation == false)
            {
                // The shop canvas fades out during the VFX and back in after vfxDelay.
                OnFadeEpicShopCanvas.Raise(false);
                InvokeAlternatives.Invoke(this, vfxDelay, () => { OnFadeEpicShopCanvas.Raise(true); });
            }
                
            OnOmenRewardChosen(omenData);
        }
        
        public void OnOmenRewardChosenEvent(OmenData omenData)
        {
            OnOmenRewardChosen(omenData);

            if (VFXHandler.Instance.IsVFXEnabled() && ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation == false)
            {
                // The event panel updates after vfxDelay + 1, i.e. 3 s with the default 2, once
                // the tile has spawned at 2 s.
                InvokeAlternatives.Invoke(this, vfxDelay + 1f, () => { OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise(); });
                return;
            }
            
            // Without VFX, the update still waits one frame after the synchronous spawn.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise();
            });
        }

        public void OnDebugOmenRewardChosen(OmenData omenData) =>
            OnOmenRewardChosen(omenData);

        public void OnReceiveRandomOmenReward(OmenData omenData) =>
            OnOmenRewardChosen(omenData);
        
        public void OnDestroyOmen(OmenData omenData)
        {
            // The grid is enabled up front, and every tile matching this data is destroyed because
            // the loop does not return. RuntimeOmens is left untouched, unlike in
            // OnDestroyRandomOmen.
            flexibleGridLayout.enabled = true;
            
            for (int i = 0; i < playerCurrentOmens.ActiveOmens.Count; i++)
            {
                OmenInstance omenInstance = playerCurrentOmens.ActiveOmens[i];
                if (omenInstance.OmenData == omenData)
                {
                    omenInstance.DestroyOmen(() =>
                    {
                        ReferenceSingleton<PoolHandler>.Instance.StoreObject(omenInstance.gameObject);
                        // Removal happens in the shake callback, after the loop has finished, so
                        // it does not disturb the iteration.
                        playerCurrentOmens.ActiveOmens.Remove(omenInstance);
                        omenData.OmenRemoved();
                        
                        InvokeAlternatives.InvokeAfterFrame(this, () =>
                        {
                            flexibleGridLayout.enabled = false;
                        });
                    });
                }
            }
        }
        
    }
}
