/*
 * Base shop panel shared by the shop subclasses. Initialize marks the panel active and registers a
 * map-exit callback that sends analytics, saves the run and clears the flag. It then seeds Unity's
 * random generator from the map position, fills the fixed items and hooks the shuffle reward.
 * Finally it stores the random state and fades in. Closing fades out and returns the panel to the
 * pool. Subclasses override population and the shuffle handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using GalreNia.Variables;

namespace Astrea
{
    public class ShopPanel : MonoBehaviour
    {
        [Header("Fixed Shop Items")]
        [SerializeField] protected FixedShopItem[] fixedShopItems;
        [SerializeField] private Transform shuffleButtonTransform;
        [SerializeField] private ShopItemInstance shuffleShopItemInstance;
        [SerializeField] private ZoomableInstance leaveButtonZoomableInstance;
        [SerializeField] private ZoomableInstance confirmButtonZoomableInstance;
        [Header("Components")]
        [SerializeField] protected FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private TextMeshProUGUI shopNameText;
        [SerializeField] private Canvas canvas;
        [SerializeField] private CameraReference mainCameraReference;
        [Header("Save System")]
        [SerializeField] protected SaveSystem saveSystem;
        [Header("Map Handler")]
        [SerializeField] protected MapHandler mapHandler;
        protected GenericShop genericShop;
        protected bool initialized;
        /// <summary>
        /// Snapshot of Unity's random state, taken after seeding and after the fixed items are
        /// populated.
        /// </summary>
        protected Random.State currentRandomState;
        public FixedShopItem[] FixedShopItems => fixedShopItems;
        public Transform ShuffleButtonTransform => shuffleButtonTransform;
        public ShopItemInstance ShuffleShopItemInstance => shuffleShopItemInstance;
        public ZoomableInstance LeaveButtonZoomableInstance => leaveButtonZoomableInstance;
        public ZoomableInstance ConfirmButtonZoomableInstance => confirmButtonZoomableInstance;
        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        private void Start()
        {
            // Gives the canvas the main camera to render with.
            canvas.worldCamera = mainCameraReference.value;
        }

        public virtual void Initialize(GenericShop genericShop)
        {
            initialized = true;

            // Runs when the last shop node is exited: analytics first, then the two saves, then
            // the panel is marked uninitialized.
            mapHandler.AddOnLastShopNodeExit(() =>
            {
                ShopVisitedAnalytics();
                saveSystem.SaveDiceInventoryCompanionOmenPlayerRun();
                saveSystem.SaveOnBattle(false);
                initialized = false;
            });

            this.genericShop = genericShop;
            // Seeding from the map position makes the random rolls that follow deterministic for a
            // given seed.
            RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
            LayoutRebuilder.ForceRebuildLayoutImmediate(shopNameText.rectTransform);
            PopulateFixedShopItems();
            SubscribeEvents();
            // Taken after population, so the stored state continues from where the fixed items
            // left the sequence.
            currentRandomState = Random.state;
            fadeCanvasGroup.Fade(true);
        }

        private void SubscribeEvents()
        {
            // Cast with as: if the shuffle item's reward is not a ShuffleReward, this is null and
            // the next line throws a NullReferenceException.
            ShuffleReward shuffleReward = ShuffleShopItemInstance.ShopItem.Reward as ShuffleReward;
            // The reward is a shared asset, so clearing the delegate before adding drops handlers
            // left by earlier panels. Only this panel then reacts to a shuffle.
            shuffleReward.onShuffleShopItemTriggered = null;
            shuffleReward.onShuffleShopItemTriggered += OnShuffleShopItemTriggered;
        }

        private void ShopVisitedAnalytics()
        {
            // Analytics are sent only when an agreement key exists and the loaded agreement is
            // true.
            if (!saveSystem.HasAgreementSaveKey())
            {
                return;
            }

            if (!saveSystem.LoadAgreement())
            {
                return;
            }

            string eventName = "ShopVisited";
            string shopNameID;

            // The shop name comes from the runtime subclass; any panel that is neither Sentinel
            // nor Forge reports as EpicShop.
            if (this is SentinelShopPanel)
            {
                shopNameID = "SentinelShop";
            }
            else if (this is ForgeShopPanel)
            {
                shopNameID = "ForgeShop";
            }
            else
            {
                shopNameID = "EpicShop";
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "Character", ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName },
                { "AreaIndex", mapHandler.CurrentAreaIndex },
                { "AreaLevelIndex", mapHandler.CurrentAreaLevelIndex },
                { "ShopName" , shopNameID}
            };

            ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(eventName, parameters);

            // To send or flush events right away, regardless of batching
            Unity.Services.Analytics.AnalyticsService.Instance.Flush();
            Debug.Log("===== Star Shards Per Area Analytics Flushed =====");
        }

        protected virtual void PopulateFixedShopItems()
        {
            for (int i = 0; i < fixedShopItems.Length; i++)
            {
                fixedShopItems[i].shopItemInstance.Initialize(fixedShopItems[i].shopItem);
            }
        }

        public virtual void OnShuffleShopItemTriggered() { }

        public virtual void OnCloseShopButtonPressed()
        {
            // The panel goes back to the pool only after the fade-out completes.
            fadeCanvasGroup.Fade(false, () =>
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            });
        }
    }
}
