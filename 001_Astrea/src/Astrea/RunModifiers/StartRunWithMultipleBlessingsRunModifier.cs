/*
 * When a new run begins, adds one runtime omen per configured entry to the player's current omens.
 * It then saves the omens and stores the cached save file. The mask-salesman flag is only exposed
 * through its getter.
 */
using UnityEngine;
using Doozy.Runtime.Common.Utils;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "StartRunWithMultipleBlessingsRunModifier",
        menuName = "Data/RunModifiers/StartRunWithMultipleBlessingsRunModifier",
        order = 0)]
    public class StartRunWithMultipleBlessingsRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] private OmenData[] omenDatas;
        /// <summary>
        /// Read through MaskSalesmanRunModifier only. InitializeNewRun does not use it.
        /// </summary>
        [SerializeField] private bool maskSalesmanRunModifier;

        #region RunModifier Getters & Setters

        public bool MaskSalesmanRunModifier => maskSalesmanRunModifier;

        #endregion

        #region RunMdifier Implementation

        public override void InitializeNewRun()
        {
            // A repeated entry adds a repeated omen. An empty array adds nothing, but the save
            // calls still run.
            for (int i = 0; i < omenDatas.Length; i++)
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerCurrentOmens.RuntimeOmens.Add(new RuntimeOmenData(omenDatas[i]));
            }

            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.SaveOmen();
            
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.StoreCachedFile();
        }

        #endregion
    }
}
