/*
 * Shows a player's dice pool in pages of dice previews, with a per-tier count strip, paging
 * buttons and joystick or escape handling for closing. OnShowPoolCanvas is the entry point: it
 * fades the canvas in, fills the title, stores the dice list in the shared dices field, counts
 * tiers, resets paging and fills the first page. Paging methods and the hide methods all reuse the
 * same dicePreviews slots, returning each slot's pooled 3D die before it is refilled. In
 * search-dice mode the hide button, confirm action and post-fade pooling of the parent object
 * replace the default back-button behaviour.
 */
using GalreNia.Variables;
using NaughtyAttributes;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    public class DicePoolPanel : MonoBehaviour
    {
        [Header("Joystick")]
        [SerializeField] private bool checkForCancelButtonUp;
        /// <summary>
        /// Switches escape handling to HideButton, makes joystick confirm call DiceChosen, and
        /// pools the parent object after the hide fade.
        /// </summary>
        [SerializeField] private bool dicePreviewSearchDiceAction;        
        [SerializeField][ShowIf(nameof(dicePreviewSearchDiceAction))] private Button hideButton;
        [SerializeField][ShowIf(nameof(dicePreviewSearchDiceAction))] private Button unhideButton;
        [SerializeField] private bool dontDisableAllDicePanelJoystickInputAfterConfirmButton;

        [Header("Confirm Canvas")]
        [SerializeField] private bool enableConfirmCanvasPrefab;
        [SerializeField][ShowIf(nameof(enableConfirmCanvasPrefab))] protected GameObject confirmCanvasPrefab;
        [SerializeField] private bool enableConfirmCanvasBackgroundSprite;
        [SerializeField][ShowIf(nameof(enableConfirmCanvasBackgroundSprite))] protected Sprite confirmCanvasBackgroundSprite;

        [SerializeField] protected DicePanelShopRewardsJoystickKeyboardGlyphPanel dicePanelJoystickKeyboardGlyphPanel;

        [SerializeField] protected bool canGoBack;
        [SerializeField] private bool canSkip;

        [SerializeField][ShowIf(nameof(canSkip))] protected SkipRewardButton skipRewardButton;

        [SerializeField] protected GameObject dicePreviewPrefab;
        [SerializeField] private Transform dicePreviewHolders;

        [Header("Dice Preview")]
        [SerializeField] private int dicePreviewAmount = 6;

        [Header("Components")]
        [SerializeField] protected TextMeshProUGUI poolNameText;
        [SerializeField] private GameObject previousButton;
        [SerializeField] protected Button backButton;
        [SerializeField] private GameObject nextButton;
        [SerializeField] private TextMeshProUGUI pageCounterText;

        [Header("Tooltip")]
        [SerializeField] private GameObjectReference actionDescriptionActionOwnerReference;

        [Header("Runtime")]
        [SerializeField] private DicePreview[] dicePreviews;
        [SerializeField] private ZoomableDicePreview[] zoomableDicePreviews;
        /// <summary>
        /// Zero-based page index; the counter text shows it plus one.
        /// </summary>
        [SerializeField] private int pageCounter = 0;
        /// <summary>
        /// Shared by paging, tier counting and maxPages, so it must be set before any of them run.
        /// </summary>
        [SerializeField] protected List<Dice> dices;

        protected FadeCanvasGroup fadeCanvasGroup;

        /// <summary>
        /// Ensures the confirm canvas prefab is registered with the pool only once for this
        /// component, although a canvas is fetched on every enable.
        /// </summary>
        private bool confirmCanvasSpawned = false;

        private DiceTierAmountPanel diceTierAmountPanel;

        public bool DicePreviewSearchDiceAction => dicePreviewSearchDiceAction;
        public Button HideButton => hideButton;
        public Button UnhideButton => unhideButton;
        public bool CanGoBack => canGoBack;
        public SkipRewardButton SkipRewardButton => skipRewardButton;
        public Button BackButton => backButton;
        public GameObject PreviousButton => previousButton;
        public GameObject NextButton => nextButton;
        public ZoomableDicePreview[] ZoomableDicePreviews => zoomableDicePreviews;

        protected GameObject confirmCanvas;

        protected bool isDisableJoystickGoBack;
        public bool DisableJoystickGoBackExternal => isDisableJoystickGoBack;

        /// <summary>
        /// Checked by OnEscapePress so escape does nothing while the panel is closed.
        /// </summary>
        protected bool isOpened = false;
        public bool IsOpened => isOpened;

        private void OnEnable()
        {
            // Without a confirm canvas prefab, no pool is registered and confirmCanvas stays
            // unset.
            if (!confirmCanvasPrefab)
            {
                return;
            }

            if (!confirmCanvasSpawned)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(confirmCanvasPrefab);

                confirmCanvasSpawned = true;
            }

            confirmCanvas = ReferenceSingleton<PoolHandler>.Instance.GetObject(confirmCanvasPrefab.name);

            // The background-sprite flag decides which canvas component is initialized; the other
            // path expects a ConfirmDestroyDuplicateForgeCanvas on the pooled object.
            if (enableConfirmCanvasBackgroundSprite)
            {
                confirmCanvas.GetComponent<ConfirmDiceCanvas>().Initialize(confirmCanvasBackgroundSprite);
            }
            else
            {
                confirmCanvas.GetComponent<ConfirmDestroyDuplicateForgeCanvas>().Initialize();
            }
        }

        protected virtual void Awake()
        {
            // The fade group lives on a parent and the tier panel on a child, so both must exist
            // in the hierarchy before OnShowPoolCanvas runs.
            fadeCanvasGroup = GetComponentInParent<FadeCanvasGroup>();
            diceTierAmountPanel = GetComponentInChildren<DiceTierAmountPanel>();
        }

        private void Start()
        {
        }

        public virtual void OnShowPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData)
        {
            isOpened = true;

            fadeCanvasGroup.Fade(true, null);

            // Without a battle running, the tooltip owner reference is cleared instead of pointing
            // at a player object.
            if (ReferenceSingleton<BattleHandler>.Instance != null)
            {
                actionDescriptionActionOwnerReference.Set(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);
            }
            else
            {
                actionDescriptionActionOwnerReference.Set(null);
            }

            poolNameText.SetText(GetDicePoolNameTitle(playerDiceInventoryData));

            // Order matters: tier counts, paging state and previews all read dices, so it is
            // assigned first.
            dices = GetDiceToShowOnPoolCanvas(playerDiceInventoryData);

            PopulatePoolDiceTierAmountInstances(dices);

            InitializePanel();

            PopulateDicePreviews();

            ReferenceSingleton<InputManager>.Instance.InitializeAllDicePanelJoystickInput(this, checkForCancelButtonUp, GetJoystickConfirmButtonAction(), dontDisableAllDicePanelJoystickInputAfterConfirmButton, GetJoystickConfirmButtonDicePreviewAction());
            // Lets a global shortcut close the panel through the same path as escape;
            // OnHideAllDicePanel clears it again.
            ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = () => { ShortcutButtonPressedClosePanel(); } ;
        }

        private void ShortcutButtonPressedClosePanel()
        {
            OnEscapePress();
        }

        protected virtual List<Dice> GetDiceToShowOnPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData)
        {
            return playerDiceInventoryData.GetAllDices();
        }

        /// <summary>
        /// Counts non-null dice per tier name into a fixed six-key map. Every counted tier name
        /// must be one of these keys, or the dictionary indexer throws. Example: two Safe dice and
        /// one Epic die give Safe 2, Epic 1 and 0 for the rest.
        /// </summary>
        private void PopulatePoolDiceTierAmountInstances(List<Dice> dices)
        {
            Dictionary<string, int> diceTierAmountDictionary = new Dictionary<string, int>
            {
                { "Starter", 0 },
                { "Safe", 0 },
                { "Balanced", 0 },
                { "Risky", 0 },
                { "Epic", 0 },
                { "Hex", 0},
            };

            for (int i = 0; i < dices.Count; i++)
            {
                var dice = dices[i];

                if (dice == null)
                {
                    Debug.Log("GetDiceByTypeAmount DIE NULL");
                    continue;
                }

                // Dice with no tier, or with the tier named Debug, are left out of the counts.
                if (dice.DiceTier && dice.DiceTier.name != "Debug")
                {
                    diceTierAmountDictionary[dice.DiceTier.name] += 1;
                }
            }

            diceTierAmountPanel.Populate(diceTierAmountDictionary);
        }

        protected virtual System.Action<DicePreview> GetJoystickConfirmButtonAction()
        {
            if (dicePreviewSearchDiceAction)
            {
                // In search mode every preview is expected to be a DicePreviewSearchDice; the
                // as-cast yields null otherwise, and calling DiceChosen on it throws.
                return (dicePreview) => { (dicePreview as DicePreviewSearchDice).DiceChosen(); };
            }

            return null;
        }

        protected virtual System.Func<DiceFaceInstance2D, bool> GetJoystickConfirmButtonDicePreviewAction()
        {
            return null;
        }

        /// <summary>
        /// Fades out with the after-fade action, returns every slot's 3D die to the pool and clears
        /// the global close shortcut.
        /// </summary>
        public virtual void OnHideAllDicePanel()
        {
            isOpened = false;

            fadeCanvasGroup.Fade(false, AfterFadeAction());

            StorePreviouslyDices();

            ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = null;
        }

        /// <summary>
        /// Only fades out and returns the 3D dice; isOpened and the close shortcut are left as they
        /// were.
        /// </summary>
        public void OnHideAllDicePanelWithoutAfterFadeAction()
        {
            fadeCanvasGroup.Fade(false, null);

            StorePreviouslyDices();
        }

        protected virtual System.Action AfterFadeAction()
        {
            if (dicePreviewSearchDiceAction)
            {
                return () => { ReferenceSingleton<PoolHandler>.Instance.StoreObject(transform.parent.gameObject); };
            }

            return null;
        }

        /// <summary>
        /// Closes by invoking the hide or back button's onClick, so the close runs through that
        /// button's listeners; it does nothing while the button is inactive or the panel is not
        /// opened.
        /// </summary>
        public virtual void OnEscapePress()
        {
            if (dicePreviewSearchDiceAction)
            {
                if (!HideButton.gameObject.activeSelf)
                {
                    return;
                }

                if (!isOpened)
                {
                    return;
                }

                HideButton.onClick.Invoke();
            }
            else
            {
                if (!backButton.gameObject.activeSelf)
                {
                    return;
                }

                if (!isOpened)
                {
                    return;
                }

                backButton.onClick.Invoke();
            }
        }

        protected virtual string GetDicePoolNameTitle(PlayerDiceInventoryData playerDiceInventoryData)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(playerDiceInventoryData.PoolNameID);
        }

        /// <summary>
        /// Resets to the first page. Example with 6 per page: 6 dice give one page and hide Next, 7
        /// dice give two pages and show it, 0 dice also hide it.
        /// </summary>
        protected void InitializePanel()
        {
            pageCounter = 0;

            previousButton.SetActive(false);

            if (Mathf.Ceil((float)dices.Count / (float)dicePreviewAmount) == 1f || dices.Count == 0)
            {
                nextButton.SetActive(false);
            }
            else
            {
                nextButton.SetActive(true);
            }
        }

        protected void PopulateDicePreviews()
        {
            void _PopulateDicePreviews()
            {
                // With 0 dice this shows 0/0; with 13 dice on the first page and 6 per page it
                // shows 1/3.
                pageCounterText.SetText("{0}/{1}", dices.Count > 0 ? pageCounter + 1 : 0, Mathf.Ceil((float)dices.Count / (float)dicePreviewAmount));

                // Returns the 3D dice of the page being left, which also clears each slot's
                // spawned flag so the deferred spawn in Populate creates a new die.
                StorePreviouslyDices();

                if (dicePreviews.Length == 0)
                {
                    List<Transform> childrenFromInventorySlotHolder = dicePreviewHolders.GetChildren();
                    dicePreviews = new DicePreview[dicePreviewAmount];
                    zoomableDicePreviews = new ZoomableDicePreview[dicePreviewAmount];
                    for (int i = 0; i < dicePreviewAmount; i++)
                    {
                        var demonSlot = ReferenceSingleton<PoolHandler>.Instance.GetObject(dicePreviewPrefab.name, transform);
                        dicePreviews[i] = demonSlot.GetComponent<DicePreview>();
                        dicePreviews[i].transform.position = childrenFromInventorySlotHolder[i].position;
                        zoomableDicePreviews[i] = demonSlot.GetComponent<ZoomableDicePreview>();
                    }
                }

                // Slots map to a contiguous range of dices; with 6 per page, page index 2 covers
                // indices 12 to 17, and slots past the end are hidden.
                int listIndex = pageCounter * dicePreviewAmount;
                for (int i = 0; i < dicePreviews.Length; i++)
                {
                    if (listIndex >= dices.Count)
                    {
                        dicePreviews[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        dicePreviews[i].gameObject.SetActive(true);
                        dicePreviews[i].Populate(dices[listIndex]);
                    }

                    listIndex += 1;
                }
            }
            _PopulateDicePreviews();
        }

        /// <summary>
        /// Example: 13 dice at 6 per page give 3 pages; moving to index 2 makes 2 + 1 &gt;= 3, so
        /// Next is hidden.
        /// </summary>
        public void GoToNextPage()
        {
            previousButton.SetActive(true);

            pageCounter++;

            if (pageCounter + 1 >= maxPages)
            {
                nextButton.SetActive(false);
            }

            PopulateDicePreviews();
        }

        public void GoToPreviousPage()
        {
            nextButton.SetActive(true);

            pageCounter--;

            if (pageCounter == 0)
            {
                previousButton.SetActive(false);
            }

            PopulateDicePreviews();
        }

        /// <summary>
        /// Page count with a floor of 1, so an empty pool still counts as one page.
        /// </summary>
        private int maxPages
        {
            get
            {
                return (int)Mathf.Max(1, Mathf.Ceil((float)dices.Count / (float)dicePreviewAmount));
            }
        }

        public void StorePreviouslyDices()
        {
            for (int i = 0; i < dicePreviews.Length; i++)
            {
                dicePreviews[i].StoreDice3DSpawned();
            }
        }
    }
}
