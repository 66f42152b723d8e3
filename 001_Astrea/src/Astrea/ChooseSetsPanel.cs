/*
 * Builds a scrollable column of selectable sets for the current character and lets the player pick
 * one with mouse or gamepad. OnShowChooseSetsPanel enables the canvas and calls Populate. Populate
 * returns old rows to the pool, adds the character's default set at index 0, then adds one row for
 * each set of every custom entry, checking the row that matches the saved ids. While a joystick is
 * in use, Update moves indexCurrentSetNavigation through horizontalSetList and
 * ChangeActiveScrollBarValue keeps the scrollbar on it. OnHideChooseSetsPanel saves or clears the
 * choice and pools every row again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GalreNia;

namespace Astrea
{
    /// <summary>
    /// T0 is the item type shown in a row, T1 a custom entry holding several sets, and T2 one set's
    /// description; subclasses convert between them through the abstract accessors.
    /// </summary>
    public abstract class ChooseSetsPanel<T0, T1, T2> : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] protected Canvas canvas;
        [SerializeField] protected GameObject horizontalSetPrefab;
        [SerializeField] protected RectTransform contentTransform;
        [SerializeField] protected Scrollbar activeScrollbar;

        [Header("Save System")]
        [SerializeField] protected SaveSystem saveSystem; 
        
        [Header("Buttons")]
        [SerializeField] protected Button backButton;


        protected const float SCROLL_SPEED_DURATION = 0.15f;
        /// <summary>
        /// Index into horizontalSetList of the row the gamepad is on; Update clamps it to the list
        /// bounds, and show and hide reset it to 0.
        /// </summary>
        protected int indexCurrentSetNavigation;

        protected List<IHorizontalSet<T0>> horizontalSetList;
        protected IHorizontalSet<T0> CurrentHorizontalSetSelected;

        /// <summary>
        /// True only between OnShowChooseSetsPanel and OnHideChooseSetsPanel; while it is false,
        /// Update and the input-change handler do nothing.
        /// </summary>
        protected bool isOnChoosePanel = false;
        private Tweener tweenerNavigation;
        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        protected abstract void SaveSetSelection(IHorizontalSet<T0> currentHorizontalSetSelected);
        protected abstract void DeleteSetSelection();
        protected abstract List<T0> GetItemsList(T2 setInfo);
        protected abstract string GetSetId(T2 setInfo);
        protected abstract List<T2> GetSetInfoList(T1 modInfos);
        protected abstract string GetPublishedId(T1 modInfos);
        protected abstract List<T1> GetCustomItems(Character currentCharacter);
        protected abstract List<T0> GetDefaultItems(Character currentCharacter);
        protected abstract bool VerifySaveSystem(Character currentCharacter, out string setIdSelected, out string publishedIdSelected);

        protected virtual void BeforePopulate(Character currentCharacter) { }

        protected void Awake()
        {
            horizontalSetList = new List<IHorizontalSet<T0>>();
        }

        public void Populate()
        {
            // The list is cleared here and Store below pools the old row objects, so showing the
            // panel again never stacks rows.
            horizontalSetList.Clear();
            var currentCharacter = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;
            BeforePopulate(currentCharacter);

            // Only the out values are used: the saved published id and set id. Two empty strings
            // mean the default set was chosen.
            VerifySaveSystem(currentCharacter, out var setIdSelected, out var publishedIdSelected);

            Store();
            bool hasSelection = false;
            // The default row is always added first, so its index is 0 and it is populated with
            // null ids.
            var newButtonSet = ReferenceSingleton<PoolHandler>.Instance.GetObject(horizontalSetPrefab.name, contentTransform).GetComponent<IHorizontalSet<T0>>();
            var defaultItemList = GetDefaultItems(currentCharacter);

            horizontalSetList.Add(newButtonSet);

            if (publishedIdSelected == "" && setIdSelected == "")
            {
                CurrentHorizontalSetSelected = newButtonSet;
                newButtonSet.Populate(defaultItemList, horizontalSetList.Count-1, null,null, true);
                hasSelection = true;

            }
            else
            {
                newButtonSet.Populate(defaultItemList, horizontalSetList.Count - 1, null, null);
            }
            var modInfos = GetCustomItems(currentCharacter);

            // Each custom entry adds one row per set. A row's index is its position in
            // horizontalSetList, and that index comes back through OnSelectSet when the row is
            // checked.
            for (int i = 0; i < modInfos.Count; i++)
            {
                var publishedId = GetPublishedId(modInfos[i]);
                var setInfoList = GetSetInfoList(modInfos[i]);

                for (int j = 0; j < setInfoList.Count; j++)
                {
                    var newSetButton = ReferenceSingleton<PoolHandler>.Instance.GetObject(horizontalSetPrefab.name, contentTransform).GetComponent<IHorizontalSet<T0>>();

                    horizontalSetList.Add(newSetButton);
                    var setId = GetSetId(setInfoList[j]);
                    var itemsList = GetItemsList(setInfoList[j]);

                    // A row is preselected only when both ids equal the saved pair. For example, a
                    // saved pair ("123", "Blue") matches only set "Blue" of the entry whose
                    // published id is "123".
                    if (publishedId == publishedIdSelected && setId == setIdSelected)
                    {
                        CurrentHorizontalSetSelected = newSetButton;
                        newSetButton.Populate(itemsList, horizontalSetList.Count - 1, publishedId, setId, true);
                        hasSelection = true;
                    }
                    else
                    {
                        newSetButton.Populate(itemsList, horizontalSetList.Count - 1, publishedId, setId);
                    }
                }
            }
            // If the saved pair matched no row, the default row is switched on through Select
            // instead.
            if (!hasSelection)
            {
                newButtonSet.Select();
            }
            // Deferred through InvokeAfterFrame, so the layout is rebuilt after the new rows are
            // in place under contentTransform.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(contentTransform);
            });
        }

        protected void Store()
        {
            // childCount is read once, and each pass takes child 0. This relies on StoreObject
            // moving that object out of contentTransform, so the next child becomes index 0.
            int childCount = contentTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                GameObject buttonSetGameObject = contentTransform.GetChild(0).gameObject;
                buttonSetGameObject.GetComponent<IHorizontalSet<T0>>().Store();
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(buttonSetGameObject);
            }
        }


        void Update()
        {
            // Navigation here is gamepad-only. Subclasses can add further blocking conditions
            // through HasOtherUpdateRestriction.
            if (!inputManager.IsJoystickBeingUsed)
                return;

            if (!isOnChoosePanel)
                return;

            if (HasOtherUpdateRestriction())
                return;

            // While a row is inspecting, it takes all input; a true result from UpdateInspection
            // re-aligns the scrollbar.
            if (horizontalSetList[indexCurrentSetNavigation].IsInspecting())
            {
                if (horizontalSetList[indexCurrentSetNavigation].UpdateInspection())
                {
                    ChangeActiveScrollBarValue();
                }
            }
            else
            {
                if (inputManager.GetSelectButtonUp())
                {
                    horizontalSetList[indexCurrentSetNavigation].Select();
                }
                else if (inputManager.GetCancelButtonUp() || inputManager.GetStartButtonUp())
                {
                    horizontalSetList[indexCurrentSetNavigation].OnToggleMouseExit();
                    backButton.onClick.Invoke();
                }
                else if (inputManager.GetInspectButtonUp() || inputManager.GetHorizontalAxisRight())
                {
                    horizontalSetList[indexCurrentSetNavigation].Inspect();
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    horizontalSetList[indexCurrentSetNavigation].OnToggleMouseExit();
                    // Moving up past row 0 or down past the last row leaves the index where it is,
                    // but still re-aligns the scrollbar and hovers the row again.
                    indexCurrentSetNavigation--;
                    if (indexCurrentSetNavigation < 0)
                    {
                        indexCurrentSetNavigation = 0;
                    }
                    ChangeActiveScrollBarValue();
                    horizontalSetList[indexCurrentSetNavigation].OnToggleMouseOver();

                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    horizontalSetList[indexCurrentSetNavigation].OnToggleMouseExit();
                    indexCurrentSetNavigation++;
                    if (indexCurrentSetNavigation >= horizontalSetList.Count) 
                    {
                        indexCurrentSetNavigation = horizontalSetList.Count-1;
                    }
                    ChangeActiveScrollBarValue();
                    horizontalSetList[indexCurrentSetNavigation].OnToggleMouseOver();

                }
            }
        }

        protected virtual bool HasOtherUpdateRestriction()
        {
            return false;
        }

        protected void ChangeActiveScrollBarValue()
        {
            int totalCountVertical = 0;
            int verticaCountCurrentSet = 0;
            for (int i = 0; i < horizontalSetList.Count; i++)
            {
                if (i == indexCurrentSetNavigation) 
                {
                    verticaCountCurrentSet = totalCountVertical;
                }
                totalCountVertical += (horizontalSetList[i].GeVerticalCount());
            }

            float newScrollValue = 0;
            verticaCountCurrentSet += horizontalSetList[indexCurrentSetNavigation].GetCurrentZoomableInstanceLineIndex();

            if (indexCurrentSetNavigation != horizontalSetList.Count - 1)
            {
                newScrollValue = 1 - ((float)verticaCountCurrentSet / (totalCountVertical - 1));
            }

            if (tweenerNavigation != null)
            {
                tweenerNavigation.Kill();
                tweenerNavigation = null;
            }

            // The tween starts from the current value. On completion it writes the exact value
            // again and hovers the row's current item, so the hover appears only after scrolling
            // settles.
            tweenerNavigation = DOTween.To(() => activeScrollbar.value, x => activeScrollbar.value = x, newScrollValue, SCROLL_SPEED_DURATION).OnComplete(() =>
            {
                activeScrollbar.value = newScrollValue;
                horizontalSetList[indexCurrentSetNavigation].MouseOverCurrentZoomable();
                tweenerNavigation = null;
            });
        }

        /// <summary>
        /// The default row holds a null published id, so choosing it clears the saved selection
        /// instead of saving one.
        /// </summary>
        private void SaveSet()
        {
            if (!string.IsNullOrEmpty(CurrentHorizontalSetSelected.GetPublishedId()))
            {
                SaveSetSelection(CurrentHorizontalSetSelected);
            }
            else
            {
                DeleteSetSelection();
            }
        }

        /// <summary>
        /// Inspection is closed in both cases. A false value hovers the row from its first line and
        /// re-aligns the scrollbar; a true value only removes the hover.
        /// </summary>
        public virtual void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (!isOnChoosePanel)
                return;

            if (HasOtherUpdateRestriction())
                return;

            horizontalSetList[indexCurrentSetNavigation].DisableInspection();

            if (!value)
            {
                horizontalSetList[indexCurrentSetNavigation].ResetLineIndex();
                horizontalSetList[indexCurrentSetNavigation].OnToggleMouseOver();
                ChangeActiveScrollBarValue();
            }
            else
            {
                horizontalSetList[indexCurrentSetNavigation].OnToggleMouseExit(); 
            }
        }

        /// <summary>
        /// Every other row is unchecked without notification, so no toggle events fire back, and
        /// the given row becomes CurrentHorizontalSetSelected. An index outside the list unchecks
        /// all rows and leaves the current selection as it was.
        /// </summary>
        public void OnSelectSet(int indexHorizontalSet)
        {
            for (int i = 0; i < horizontalSetList.Count; i++)
            {
                if (i != indexHorizontalSet)
                {
                    horizontalSetList[i].DisableToggle();
                }
                else
                {
                    CurrentHorizontalSetSelected = horizontalSetList[i];
                }
            }
        }

        /// <summary>
        /// With no current selection, nothing is saved and the rows are only pooled. Otherwise the
        /// choice is saved first; with a gamepad, the row at the just-reset index also has its
        /// inspection and hover cleared before pooling.
        /// </summary>
        public virtual void OnHideChooseSetsPanel()
        {
            canvas.enabled = false;
            isOnChoosePanel = false;
            indexCurrentSetNavigation = 0;

            if (CurrentHorizontalSetSelected != null)
            {
                SaveSet();
            }
            else
            {
                Store();
                return;
            }

            if (!inputManager.IsJoystickBeingUsed)
            {
                Store();
                return;
            }

            var hideHorizontalSetSelected = horizontalSetList[indexCurrentSetNavigation];
            hideHorizontalSetSelected.DisableInspection();
            hideHorizontalSetSelected.OnToggleMouseExit();

            Store();
        }

        /// <summary>
        /// Populate must run before the gamepad code below because it rebuilds the list the index
        /// refers to. With a gamepad, navigation restarts at the default row, which is hovered and
        /// scrolled to.
        /// </summary>
        public void OnShowChooseSetsPanel()
        {
            canvas.enabled = true;
            isOnChoosePanel = true;
            Populate();


            if (!inputManager.IsJoystickBeingUsed)
                return;


            indexCurrentSetNavigation = 0;

            horizontalSetList[indexCurrentSetNavigation].OnToggleMouseOver();

            ChangeActiveScrollBarValue();
        }
    }
}
