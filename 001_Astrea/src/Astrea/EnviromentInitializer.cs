/*
 * Spawns the environment prefab for the map's current area and raises the localized area name.
 * OnInitializeScenario replaces the environment only when the area index differs from the last one
 * it spawned. The area text is sent only once the localization table is loaded; otherwise
 * OnLocalizedTableLoaded sends it later. A debug handler swaps in any prefab from a local array by
 * index.
 */
using GalreNia;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class EnviromentInitializer : MonoBehaviour
    {
        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private GalreNia.Events.StringEvent OnAreaTextChange;

        [Header("Debug")]
        [SerializeField] private AreaEnviromentData[] areaEnviromentDatas;

        GameObject environmentGameObject;
        /// <summary>
        /// -1 marks nothing spawned yet, so the first OnInitializeScenario spawns unless
        /// CurrentAreaIndex is also -1.
        /// </summary>
        private int spawnedGameObjectAreaIndex = -1;

        public void OnInitializeScenario()
        {
            // A call for the same area is a no-op; the existing environment and text are kept.
            if (spawnedGameObjectAreaIndex != mapHandler.CurrentAreaIndex)
            {
                spawnedGameObjectAreaIndex = mapHandler.CurrentAreaIndex;
                if (environmentGameObject != null)
                {
                    Destroy(environmentGameObject);
                }
                environmentGameObject = Instantiate(mapHandler.CurrentArea.AreaEnviromentData.EnviromentPrefab);

                // Before the table is loaded the text is skipped here and left to
                // OnLocalizedTableLoaded.
                if (ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded)
                {
                    UpdateAreaText();
                }
            }
        }

        private void UpdateAreaText()
        {
            string localizedString = ReferenceSingleton<LocalizationManager>
                .Instance.GetLocalizedString(mapHandler.CurrentArea.AreaEnviromentData.AreaName);

            OnAreaTextChange.Raise(localizedString);
        }

        /// <summary>
        /// Replaces the environment with areaEnviromentDatas[areaIndex] without touching
        /// spawnedGameObjectAreaIndex or the area text. The next OnInitializeScenario still
        /// compares against the last map-driven area.
        /// </summary>
        public void OnChangeAreaDebug(int areaIndex)
        {
            Destroy(environmentGameObject);
            environmentGameObject = Instantiate(areaEnviromentDatas[areaIndex].EnviromentPrefab);
        }

        public void OnLocalizedTableLoaded()
        {
            UpdateAreaText();
        }

        /// <summary>
        /// A language change refreshes the area text only when the GameController reports a release
        /// build with debug.
        /// </summary>
        public void OnLanguageChanged()
        {
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsReleaseBuildWithDebug)
            {
                UpdateAreaText();
            }
        }
    }
}
