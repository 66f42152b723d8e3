/*
 * Shows and hides the gameplay UI by setting CanvasGroup alpha, and toggles the scenery, reward
 * objects, corruption-gauge canvases, player object and dice camera. DisableAllMenus and
 * EnableAllMenus work as a pair through menuStack. Disabling first tries the map canvas, omen
 * reward panel and dice reward canvas, remembers one it hid, and touches the gameplay menus only
 * if none was hidden. Enabling restores that remembered panel, or else shows all gameplay menus.
 * Element 0 of gameplayCanvasGroup goes with the map canvas, which is why the Lower methods start
 * at index 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class MenuManagerCanvasGroup : ReferenceSingleton<MenuManagerCanvasGroup>
    {
        [SerializeField] private GameObjectReference omenRewardPanelReference;
        [SerializeField] private GameObjectReference mapCanvasReference;
        [SerializeField] private GameObjectReference diceRewardCanvasReference;
        [SerializeField] private GameObjectReference scenarioReference;
        [SerializeField] private CameraReference diceCameraReference;
        /// <summary>
        /// Objects toggled together with the scenery. Null entries are skipped, and they only
        /// change when the scenery reference is set.
        /// </summary>
        [SerializeField] private GameObjectReference[] rewardsObjects;
        /// <summary>
        /// Element 0 is hidden and shown with the map canvas, and the rest are the lower menus.
        /// Each element's object must carry a CanvasGroup or the alpha lines throw.
        /// </summary>
        [SerializeField] private List<GameObjectReference> gameplayCanvasGroup;
        public List<GameObjectReference> canvasListGameobject;
        bool isOnBattle = false;
        /// <summary>
        /// The one panel that DisableAllMenus hid, so EnableAllMenus can show just that panel
        /// again. It is null when nothing is pending.
        /// </summary>
        private GameObject menuStack;
        /// <summary>
        /// Handle of the pending retry started by DisableScenario, or null when none is running.
        /// </summary>
        private Coroutine disableScenarioCoroutine;
        public  void SetOnIsOnBattle(bool value)
        {
            isOnBattle = value;
        }

        void Start()
        {
            // Destroys this object if the singleton instance already points at a different object,
            // so one manager remains.
            if (ReferenceSingleton<MenuManagerCanvasGroup>.Instance != null && ReferenceSingleton<MenuManagerCanvasGroup>.Instance != this)
                Destroy(gameObject);
        }
        /// <summary>
        /// Sets every gameplay CanvasGroup to alpha 1 and re-enables scenery, rewards, companions
        /// and player. When the flag is true it also enables the dice camera. Only alpha changes,
        /// so CanvasGroup interactability and raycast blocking stay as they are.
        /// </summary>
        public void EnableAllGameplayMenus(bool disableCamera)
        {
                foreach (GameObjectReference gameObject in gameplayCanvasGroup)
                {
                    gameObject.value.GetComponent<CanvasGroup>().alpha = 1;
                }

                EnableScenario((string value) =>
                {
                    Debug.Log(value);
                });

                EnablePlayer((string value) =>
                {
                    Debug.Log(value);
                });

                if (disableCamera)
                    EnableCameraDice((string value) =>
                    {
                        Debug.Log(value);
                    });
        }

        /// <summary>
        /// Mirror of EnableAllGameplayMenus: every gameplay group goes to alpha 0, then scenery and
        /// player are turned off, plus the dice camera when the flag is true.
        /// </summary>
        public void DisableAllGameplayMenus(bool disableCamera)
        {
            foreach (GameObjectReference gameObject in gameplayCanvasGroup)
                {
                    gameObject.value.GetComponent<CanvasGroup>().alpha = 0;
                }

                DisableScenario((string value) =>
                {
                    Debug.Log(value);
                });

                DisablePlayer((string value) =>
                {
                    Debug.Log(value);
                });

                if (disableCamera)
                    DisableCameraDice((string value) =>
                    {
                        Debug.Log(value);
                    });
        }

        public void EnableLowerMenus(bool enableCamera)
        {
            // Starts at 1 so element 0, the group tied to the map canvas, keeps its alpha.
            for (int i = 1; i < gameplayCanvasGroup.Count; i++)
            {
                gameplayCanvasGroup[i].value.GetComponent<CanvasGroup>().alpha = 1;
            }

            EnableScenario((string value) =>
            {
                Debug.Log(value);
            });

            EnablePlayer((string value) =>
            {
                Debug.Log(value);
            });


            if (enableCamera)
                EnableCameraDice((string value) =>
                {
                    Debug.Log(value);
                });

        }

        public void DisableLowerMenus(bool disableCamera)
        {

            // Skips element 0 just like EnableLowerMenus, so the map-linked group stays as it is.
            for (int i = 1; i < gameplayCanvasGroup.Count; i++)
            {
                gameplayCanvasGroup[i].value.GetComponent<CanvasGroup>().alpha = 0;
            }


            DisableScenario((string value) =>
            {
                Debug.Log(value);
            });

            DisablePlayer((string value) =>
            {
                Debug.Log(value);
            });

            if (disableCamera)
                DisableCameraDice((string value) =>
                {
                    Debug.Log(value);
                });
        }

        public void DisableMapCanvas(Action<bool> disableMap)
        {
            // Finding no MapManager under the map canvas counts as the map already being off: the
            // callback gets false and nothing changes.
            if (mapCanvasReference.value.GetComponentInChildren<MapManager>() == null)
            {
                disableMap(false);
                Debug.Log("[MenuManagerCanvasGroup] Map Canvas is already disable");
                return;
            }

            // Reports true whenever a MapManager is found, even if the alpha was already 0, and
            // DisableAllMenus then records the map in menuStack.
            mapCanvasReference.value.GetComponent<CanvasGroup>().alpha = 0;
            gameplayCanvasGroup[0].value.GetComponent<CanvasGroup>().alpha = 0;
            disableMap(true);
            Debug.Log("[MenuManagerCanvasGroup] Map Canvas Disable");
        }

        public void EnableMapCanvas()
        {
            // Shows group 0 and the map together, undoing what DisableMapCanvas hid.
            gameplayCanvasGroup[0].value.GetComponent<CanvasGroup>().alpha = 1;
            mapCanvasReference.value.GetComponent<CanvasGroup>().alpha = 1;
        }

        public void DisableGameobjectReference(GameObjectReference currentGameObject, Action<bool> disableObject)
        {
            // A null object returns without calling the callback, so the caller gets neither true
            // nor false.
            if (currentGameObject.value == null)
                return;

            var canvas = currentGameObject.value.GetComponent<CanvasGroup>();

            // Only an alpha of exactly zero counts as already hidden and gives false. Any other
            // value is set to 0 and gives true.
            if (canvas.alpha == 0)
            {
                disableObject?.Invoke(false);
                Debug.Log("[MenuManagerCanvasGroup] GameobjectReference is already disable");
                return;
            }

            Debug.Log("[MenuManagerCanvasGroup] GameobjectReference Disable");
            canvas.alpha = 0;
            disableObject?.Invoke(true);
        }

        public void EnableGameobjectReference(GameObjectReference currentGameObject)
        {
            if (currentGameObject.value == null)
                return;

            // Expects a CanvasGroup on the object, and only the alpha is restored.
            currentGameObject.value.GetComponent<CanvasGroup>().alpha = 1;
        }

        public void DisableScenario(Action<string> callback)
        {
            // The callback is called without a null check here. A null callback throws, the catch
            // swallows it, and in the else branch no retry is started.
            try
            {
                if (scenarioReference.value != null)
                {
                    scenarioReference.value.gameObject.SetActive(false);

                    for (int i = 0; i < rewardsObjects.Length; i++)
                    {
                        if (rewardsObjects[i].value != null)
                            rewardsObjects[i].value.gameObject.SetActive(false);
                    }

                    callback("Sucefull DisableScenario  and rewards characters");
                }
                else
                {
                    callback("Error On DisableScenario and rewards characters");
                    // When the scenery is not yet assigned, retries every 0.2 seconds until it is,
                    // logging an error each pass. Only one retry is pending at a time, and
                    // EnableScenario cancels it.
                    if (disableScenarioCoroutine != null)
                        StopCoroutine(disableScenarioCoroutine);
                    disableScenarioCoroutine = StartCoroutine(DisableScenarioCoroutine(callback));
                }
            }
            catch (Exception e)
            {
                callback?.Invoke("Error Menu Manager Canvas Group: " + e.Message);
            }

        }

        public void EnableScenario(Action<string> callback)
        {
            // Cancels any pending disable retry first, so a scenery that shows up later is not
            // switched off after being enabled.
            if (disableScenarioCoroutine != null)
            {
                StopCoroutine(disableScenarioCoroutine);
                disableScenarioCoroutine = null;
            }
            try
            {
                if (scenarioReference.value != null)
                {
                    scenarioReference.value.gameObject.SetActive(true);

                    for (int i = 0; i < rewardsObjects.Length; i++)
                    {
                        if (rewardsObjects[i].value != null)
                            rewardsObjects[i].value.gameObject.SetActive(true);
                    }
                    callback?.Invoke("Sucefull EnableScenario");
                }
                else
                {
                    callback?.Invoke("Error scenarioReference is null");
                }
            }
            catch (Exception e)
            {
                callback?.Invoke("Error Menu Manager Canvas Group: " + e.Message);
            }
        }

        private IEnumerator DisableScenarioCoroutine(Action<string> callback)
        {
            // Waits 0.2 seconds, then clears the handle so DisableScenario does not try to stop
            // the coroutine that is running, then tries again. The same callback is reused, so
            // each failed pass sends it another error message.
            yield return new WaitForSeconds(0.2f);
            disableScenarioCoroutine = null;
            DisableScenario(callback);

        }
        /// <summary>
        /// Turns off the corruption-gauge canvas under each active companion and corrupted animal,
        /// found by direct child name, then deactivates the player object. The callback runs only
        /// when something throws. One try covers every step, so an exception stops the rest; for
        /// example, a found child without a Canvas leaves the player active.
        /// </summary>
        private void DisablePlayer(Action<string> callback)
        {
            try
            {
                var activeCompanions = ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions.ActiveCompanions;

                for (int i = 0; i < activeCompanions.Count; i++)
                {
                    Transform childTransform = activeCompanions[i].transform.Find("CorruptionGaugeLevelAndEffects");

                    if (childTransform != null)
                    {
                        Canvas canvasComponent = childTransform.GetComponent<Canvas>();
                        canvasComponent.enabled = false;
                    }
                }

                var currentCorruptedAnimals = ReferenceSingleton<AssetsReference>.Instance.CurrentCorruptedAnimals.activeCorruptedAnimals;

                for (int i = 0; i < currentCorruptedAnimals.Count; i++)
                {
                    Transform childTransform = currentCorruptedAnimals[i].transform.Find("CorruptionGaugePanel");

                    if (childTransform != null)
                    {
                        Canvas canvasComponent = childTransform.GetComponent<Canvas>();
                        canvasComponent.enabled = false;
                    }
                }
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.SetActive(false);
            }
            catch (Exception e)
            {
                callback?.Invoke("Error Menu Manager Canvas Group: " + e.Message);
            }
        }

        private void EnablePlayer(Action<string> callback)
        {
            try
            {
                var activeCompanions = ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions.ActiveCompanions;

                for (int i = 0; i < activeCompanions.Count; i++)
                {
                    // Unlike DisablePlayer, this also activates each companion object itself, not
                    // just its gauge canvas.
                    activeCompanions[i].SetActive(true);
                    Transform childTransform = activeCompanions[i].transform.Find("CorruptionGaugeLevelAndEffects");

                    if (childTransform != null)
                    {
                        Canvas canvasComponent = childTransform.GetComponent<Canvas>();
                        canvasComponent.enabled = true;
                    }
                }
                var currentCorruptedAnimals = ReferenceSingleton<AssetsReference>.Instance.CurrentCorruptedAnimals.activeCorruptedAnimals;

                for (int i = 0; i < currentCorruptedAnimals.Count; i++)
                {
                    Transform childTransform = currentCorruptedAnimals[i].transform.Find("CorruptionGaugePanel");

                    if (childTransform != null)
                    {
                        Canvas canvasComponent = childTransform.GetComponent<Canvas>();
                        canvasComponent.enabled = true;
                    }
                }
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.SetActive(true);
            }
            catch (Exception e)
            {
                callback?.Invoke("Error Menu Manager Canvas Group: " + e.Message);
            }
        }

        private void DisableCameraDice(Action<string> callback)
        {
            try
            {
                if (diceCameraReference.value != null)
                {
                    // The message is sent before the camera object changes. A null camera
                    // reference does nothing and sends no message.
                    callback?.Invoke("Sucefull DisableCameraDice");
                    diceCameraReference.value.gameObject.SetActive(false);
                }
            }
            catch (Exception e)
            {
                callback?.Invoke("Error Menu Manager Canvas Group: " + e.Message);
            }
        }

        private void EnableCameraDice(Action<string> callback)
        {
            try
            {
                if (diceCameraReference.value != null)
                {
                    // Same order as DisableCameraDice: message first, then activation.
                    callback?.Invoke("Sucefull EnableCameraDice");
                    diceCameraReference.value.gameObject.SetActive(true);
                }
            }
            catch (Exception e)
            {
                callback?.Invoke("Error Menu Manager Canvas Group: " + e.Message);
            }
        }

        /// <summary>
        /// Hides only the first layer that is open. The map, omen reward panel and dice reward
        /// canvas are tried in that order, and every visible one is hidden. menuStack keeps only
        /// the last one, so EnableAllMenus restores just that one.
        /// </summary>
        public void DisableAllMenus()
        {
            try
            {
                    // Set from the callbacks, which run synchronously inside the calls below, so
                    // its value is final by the check that follows them.
                    bool shouldReturn = false;

                DisableMapCanvas((value) =>
                {

                    if (value)
                    {
                        menuStack = mapCanvasReference.value;
                        shouldReturn = true;
                        Debug.Log("[MenuManagerCanvasGroup] DisableMapCanvas");
                    }
                });


                DisableGameobjectReference(omenRewardPanelReference, (value) =>
                {
                    if (value)
                    {
                        menuStack = omenRewardPanelReference.value;
                        shouldReturn = true;
                    }
                });


                DisableGameobjectReference(diceRewardCanvasReference, (value) =>
                {
                    if (value)
                    {
                        menuStack = diceRewardCanvasReference.value;
                        shouldReturn = true;
                    }
                });

                // When any panel was hidden, the gameplay menus are left in their current state.
                if (shouldReturn)
                    return;


                DisableAllGameplayMenus(true);

            }
            catch (Exception e)
            {
                Debug.Log("Error Menu Manager Canvas Group: " + e.Message);
            }
        }

        public void EnableAllMenus()
        {
            try
            {
                // menuStack decides which single layer comes back. After a panel is restored it is
                // cleared, so the next call falls through to the gameplay menus.
                if (menuStack == mapCanvasReference.value)
                {
                    EnableMapCanvas();
                    menuStack = null;
                    return;
                }

                // The null checks keep an unset reference from matching an empty menuStack.
                if (omenRewardPanelReference.value != null && menuStack == omenRewardPanelReference.value)
                {
                    EnableGameobjectReference(omenRewardPanelReference);
                    menuStack = null;
                    return;
                }

                if (diceRewardCanvasReference.value != null && menuStack == diceRewardCanvasReference.value)
                {
                    EnableGameobjectReference(diceRewardCanvasReference);
                    menuStack = null;
                    return;
                }

                // Nothing was recorded, so everything DisableAllGameplayMenus(true) hid, including
                // the dice camera, is shown again.
                EnableAllGameplayMenus(true);
                return;
            }
            catch (Exception e)
            {
                Debug.Log("Error Menu Manager Canvas Group: " + e.Message);
            }
        }
    }
}
