/*
 * Reads mute lists from mod files, flags the named player dice and blessings with MuteForMod, then
 * announces the change through OnDiceModificationModLoaded. ModBaseJson drives the load: each file
 * is deserialized into a MuteMod and wrapped by GetModInfoList, and each mod's collected list is
 * applied in LoadModInfoFromMod.
 */
using UnityEngine;
using System.Collections.Generic;
using GalreNia.Events;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiceAndBlessingsMuteMod", menuName = "Mods/DiceAndBlessingsMuteMod")]
    public class DiceAndBlessingsMuteMod : ModBaseJson<DiceAndBlessingsMuteMod.MuteModInfo, DiceAndBlessingsMuteMod.MuteMod>
    {
        [Header("Assets")]
        [SerializeField] private AllPlayerDicesList allPlayerDicesList;
        [SerializeField] private OmensListsList omensListsList;
        [SerializeField] private VoidEvent OnDiceModificationModLoaded;

        public class MuteMod
        {
            public string[] DiceMute;
            public string[] BlessingsMute;
        }

        public class MuteModInfo
        {
            public string SetId;
            public MuteMod MuteMod;
        }

        private const string diceAndBlessingsMuteFolder = @"\DiceAndBlessingsMute";

        public override string GetPartModFolder()
        {
            return diceAndBlessingsMuteFolder;
        }

        /// <summary>
        /// A file is kept only when both arrays are present, even if they are empty; its file name
        /// becomes SetId.
        /// </summary>
        protected override List<MuteModInfo> GetModInfoList(List<MuteModInfo> modInfoList, MuteMod deserializedObject, string modId)
        {
            MuteModInfo muteModInfo = new MuteModInfo();
            muteModInfo.SetId = modId;
            muteModInfo.MuteMod = deserializedObject;

            if (muteModInfo.MuteMod != null && muteModInfo.MuteMod.DiceMute != null && muteModInfo.MuteMod.BlessingsMute != null)
            {
                modInfoList.Add(muteModInfo);
            }
            return modInfoList;
        }

        protected override bool LoadModInfoFromMod(List<MuteModInfo> modInfoList, string publishedId)
        {
            bool hasMod = false;

            for (int i = 0; i < modInfoList.Count; i++)
            {
                var muteMod = modInfoList[i].MuteMod;

                // Each die name gets "die" appended before lookup. A name that finds nothing, or a
                // die that is not a PlayerDice, is skipped.
                for (int j = 0; j < muteMod.DiceMute.Length; j++)
                {
                    var diceToMute = (allPlayerDicesList.GetDice($"{muteMod.DiceMute[j]}die") as PlayerDice);

                    if (diceToMute != null)
                    {
                        diceToMute.MuteForMod = true;
                        hasMod = true;
                    }
                }

                // Blessing names lose their spaces and get "OmenData" appended, e.g. "Holy Fire"
                // becomes "HolyFireOmenData". Muted blessings do not set hasMod, so a mod that
                // only mutes blessings reports nothing loaded.
                for (int j = 0; j < muteMod.BlessingsMute.Length; j++)
                {
                    var omenToMute = omensListsList.GetOmenData($"{muteMod.BlessingsMute[j].Replace(" ", "")}OmenData");

                    if (omenToMute != null)
                    {
                        omenToMute.MuteForMod = true;
                    }
                }
            }
            return hasMod;
        }

        protected override void ModIsLoaded()
        {
            // Raises the event six frames later rather than immediately.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 6, () =>
            {
                OnDiceModificationModLoaded.Raise();
            });
        }
    }
}
