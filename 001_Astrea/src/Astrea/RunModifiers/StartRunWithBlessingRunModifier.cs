/*
 * When a new run begins, adds the configured omen to the player's current omens as a runtime omen.
 * It then saves the omens and stores the cached save file, in that order, after the add.
 */
using UnityEngine;
using DG.DemiLib;
using Doozy.Runtime.Common.Utils;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "StartRunWithBlessingRunModifier",
        menuName = "Data/RunModifiers/StartRunWithBlessingRunModifier",
        order = 0)]
    public class StartRunWithBlessingRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] private OmenData omenData;

        #region RunMdifier Implementation

        public override void InitializeNewRun()
        {
            ReferenceSingleton<AssetsReference>.Instance.PlayerCurrentOmens.RuntimeOmens.Add(new RuntimeOmenData(omenData));
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.SaveOmen();
            
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.StoreCachedFile();
        }

        #endregion
    }
}
