/*
 * When a new run begins, adds one omen drawn at random from the configured array to the player's
 * current omens. It then saves the omens and stores the cached save file.
 */
using UnityEngine;
using DG.DemiLib;
using Doozy.Runtime.Common.Utils;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "StartRunWithRandomBlessingRunModifier",
        menuName = "Data/RunModifiers/StartRunWithRandomBlessingRunModifier",
        order = 0)]
    public class StartRunWithRandomBlessingRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] private OmenData[] omenDatas;

        #region RunMdifier Implementation

        public override void InitializeNewRun()
        {
            // Reseeds Unity's random generator from the run's seed just before the pick.
            RandomUtilities.SetUnityEngineRandomInitStateSeed(
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.GetSeed());

            ReferenceSingleton<AssetsReference>.Instance.PlayerCurrentOmens.RuntimeOmens.Add(
                    new RuntimeOmenData(omenDatas.PickRandom()));
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.SaveOmen();

            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.StoreCachedFile();
        }

        #endregion
    }
}
