/*
 * Fills a scrolling list with one BattlePackageDebugPanel card per enemy package, skipping the
 * package that is already current, and destroys those cards when the list closes. The vertical
 * layout is disabled while cards are created and re-enabled one frame later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class ChangeBattleDebugPanel : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private BattleCorruptedAnimalsList battleCorruptedAnimalsList;
        [SerializeField] private GameObject battlePackageDebugPanelPrefab;
        [SerializeField] private BattleCorruptedAnimals currentBattleCorruptedAnimals;

        [Header("Components")]
        [SerializeField] private Transform battlePackageDebugPanelHolder;
        [SerializeField] private VerticalLayoutGroup verticalLayoutGroup;

        /// <summary>
        /// Cards created by Initialize, kept so CloseChangeBattleDebugPanel can destroy them.
        /// </summary>
        private List<GameObject> battlePackageDebugPanels = new List<GameObject>();

        public void Initialize()
        {
            // The layout group stays off while cards are instantiated and is turned back on after
            // a frame by the delayed call below.
            verticalLayoutGroup.enabled = false;

            for (int i = 0; i < battleCorruptedAnimalsList.EnemiesPackages.Count; i++)
            {
                // Reference comparison: only the exact current package asset is left out of the
                // list.
                if (battleCorruptedAnimalsList.EnemiesPackages[i] != currentBattleCorruptedAnimals)
                {
                    GameObject battlePackageDebugPanel = Instantiate(battlePackageDebugPanelPrefab, battlePackageDebugPanelHolder);
                    battlePackageDebugPanel.GetComponent<BattlePackageDebugPanel>().Initialize(battleCorruptedAnimalsList.EnemiesPackages[i]);
                    battlePackageDebugPanels.Add(battlePackageDebugPanel);
                }
            }

            // Don't Remove
            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                verticalLayoutGroup.enabled = true;
            });
        }

        public void CloseChangeBattleDebugPanel()
        {
            for (int i = 0; i < battlePackageDebugPanels.Count; i++)
            {
                // Destroy removes each card at the end of the frame, not immediately.
                Destroy(battlePackageDebugPanels[i]);
            }
        }
    }
}
