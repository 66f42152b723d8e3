/*
 * Shows a virtue set by reusing the in-game runes panel rather than spawning items. Populate fills
 * the panel from the rune list and readies each rune instance. Store hides the slot sprites and
 * hands the instances back to storage. Inspection walks the panel's non-null rune instances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class HorizontalVirtuesSet : NoSpawnItemHorizontalSet<BattleActions.Rune>
    {
        #region Fields
        [Header("Assets")]
        [SerializeField]
        private PlayerHearts playerHearts;

        [SerializeField]
        private GameObject playerCorruptionMeterCanvas;

        [SerializeField]
        private BattleActions.RunesPanel runesPanel;

        [SerializeField]
        private BattleActions.RunesPanelInitializer runesPanelInitializer;
        #endregion

        #region Methods
        public override void Populate(List<BattleActions.Rune> itemList, int indexHorizontalSet, string publishedId, string setId, bool isSelected = false)
        {
            base.Populate(itemList, indexHorizontalSet, publishedId, setId, isSelected);

            playerCorruptionMeterCanvas.transform.localScale = Vector3.one;
            playerHearts.ShowMaxPlayerHeart();

            // The panel is initialized from a copy of the list. The loop below then only touches
            // rune instances that are not null.
            runesPanelInitializer.Initialize(itemList.ToArray());

            List<BattleActions.RuneInstance> runeInstancesList = runesPanel.runeInstances;

            for (int i = 0; i < runeInstancesList.Count; i++)
            {
                if (runeInstancesList[i] != null)
                {
                    runesPanel.ToggleRuneSlotSprite(false, i);

                    // The current local position is recorded as the enabled position, so the
                    // layout set by the initializer becomes the rune's resting spot.
                    runeInstancesList[i].SetEnabledPosition(runeInstancesList[i].gameObject.transform.localPosition);

                    runeInstancesList[i].OnToggleActionButton(true);
                }
            }
        }

        public override void Store()
        {
            List<BattleActions.RuneInstance> runeInstancesList = runesPanel.runeInstances;

            for (int i = 0; i < runeInstancesList.Count; i++)
            {
                if (runeInstancesList[i] != null)
                {
                    runesPanel.DisableRuneSlotSprite(i);
                }
            }

            runesPanelInitializer.StorageRuneInstances();
        }

        protected override void InitializeInspect()
        {
            List<BattleActions.RuneInstance> runeInstanceList = runesPanel.runeInstances;

            toggle.GetComponent<ZoomableInstance>().OnMouseExit();

            zoomableInstances.Clear();

            // Walks backwards, so zoomableInstances holds the non-null instances in reverse order.
            // For example, instances [A, null, C] give [C, A], and inspection starts on C.
            for (int i = runeInstanceList.Count - 1; i >= 0; i--)
            {
                if (runeInstanceList[i] != null)
                {
                    zoomableInstances.Add(runeInstanceList[i]);
                }
            }

            isInspecting = true;
            currentZoomableInstanceIndex = 0;
            // At least one rune instance must be non-null; with none, index 0 is out of range.
            currentZoomableInstance = zoomableInstances[currentZoomableInstanceIndex];
            currentZoomableInstance.OnMouseOver();
        }
        #endregion
    }
}
