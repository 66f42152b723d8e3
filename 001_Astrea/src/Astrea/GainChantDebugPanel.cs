/*
 * Builds, once, a debug grid of blessings the player can gain, and removes entries as they are
 * chosen. The pool is either only the unlocked tiers of the current character, or every blessing
 * for the current character plus those for any character; blessings already active are taken out
 * before instances are created. OnDebugOmenRewardChosen destroys the instances for the chosen
 * blessing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class GainChantDebugPanel : MonoBehaviour
    {
        [Header("Character Level Debug")]
        [SerializeField] private bool dontPickLockedBlessings;

        [Header("Assets")]
        [SerializeField] private OmensListsList omensListsList;
        [SerializeField] private GameObject omenInstanceDebugPrefab = null;
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens;
        [SerializeField] private GameController gameController;

        [Header("Components")]
        [SerializeField] private Transform omensHolder = null;

        private bool isInit;
        /// <summary>
        /// Instances created by Initialize, searched by OnDebugOmenRewardChosen.
        /// </summary>
        private List<OmenInstance> omenInstances = new List<OmenInstance>();

        public void Initialize()
        {
            // Later calls do nothing, so the grid reflects the active blessings at the first call
            // only.
            if (!isInit)
            {
                isInit = true;

                List<OmenData> omenData = new List<OmenData>();

                if (dontPickLockedBlessings || gameController.IsDemo)
                {
                    for (int i = 0; i < omensListsList.CurrentCharacterUnlockedOmenTierOmenDatas.Length; i++)
                    {
                        omenData.AddRange(omensListsList.CurrentCharacterUnlockedOmenTierOmenDatas[i].omenDatas);
                    }
                }
                else
                {
                    omenData.AddRange(omensListsList.GetOmensList(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter).OmenDatas);
                    omenData.AddRange(omensListsList.GetOmensList(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AnyCharacter).OmenDatas);
                }

                // Remove Ones Player Already have
                for (int i = 0; i < playerCurrentOmens.ActiveOmens.Count; i++)
                {
                    // List.Remove takes out only the first match, so a blessing listed twice in
                    // the pool still shows once.
                    omenData.Remove(playerCurrentOmens.ActiveOmens[i].OmenData);
                }

                for (int i = 0; i < omenData.Count; i++)
                {
                    OmenInstance omenInstance = Instantiate(omenInstanceDebugPrefab, omensHolder).GetComponent<OmenInstance>();
                    omenInstance.Initialize(omenData[i]);

                    omenInstances.Add(omenInstance);
                }
            }
        }

        public void OnDebugOmenRewardChosen(OmenData omenData)
        {
            // Walking backwards keeps the indices valid while RemoveAt shifts later entries; every
            // instance of the chosen blessing is removed.
            for (int i = omenInstances.Count - 1; i >= 0; i--)
            {
                if (omenInstances[i].OmenData == omenData)
                {
                    Destroy(omenInstances[i].gameObject);
                    omenInstances.RemoveAt(i);
                }
            }
        }
    }
}
