/*
 * Chooses which buttons an event shows: a seeded random pick from the configured button datas,
 * followed by the fixed buttons. For the dusty amphitheater, options the player cannot use are
 * filtered out first, namely omens already owned and rune omens with no rune slot to act on. If
 * nothing remains, only the skip button is returned. For the ancestral forge, an empty dice pool
 * also yields just the skip button. The dustyAmphitheater flag is checked first, so ancestralForge
 * matters only when it is off.
 */
using System.Collections.Generic;

using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RandomizedButtonCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/RandomizedButtonCustomEventSetup")]
    public class RandomizedButtonCustomEventSetup : ButtonCustomEventSetup
    {
        [SerializeField]
        int randomButtonAmountToPick;
        [SerializeField]
        EventButtonData[] fixedEventButtonDatas;
        [SerializeField]
        MapHandler mapHandler;
        [SerializeField]
        bool dustyAmphitheater;
        [SerializeField]
        bool ancestralForge;
        /// <summary>
        /// Shown in the inspector only when one of the two flags is set, since only those paths
        /// return this button.
        /// </summary>
        [SerializeField, ShowIf("dustyAmphitheaterOrAncestralForge")]
        EventButtonData skipButton;

        bool dustyAmphitheaterOrAncestralForge => dustyAmphitheater || ancestralForge;

        public override EventButtonData[] GetEventButtonDatas()
        {

            // Seeding from the map tracker gives the same picks whenever the same event is opened
            // at that map position.
            RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
            EventButtonData[] finalEventButtonDatas;
            List<EventButtonData> tmpEventButtonDataList;
            List<EventButtonData> previousCopy = new List<EventButtonData>();
            if (dustyAmphitheater)
            {
                // Works on a copy, so the configured array is left intact. Every entry here has to
                // carry a DustyAmphitheaterOmenDataEventAction for the casts below.
                tmpEventButtonDataList = eventButtonDatas.DuplicateAsList();
                for (int i = 0; i < AssetsReference.Instance.PlayerCurrentOmens.RuntimeOmens.Count; i++)
                {
                    //first, remove all omens that are already owned by player (assumes no duplicated instances of same omens in eventButtonDatas list as DustyAmphitheaterOmenDataEventAction)
                    tmpEventButtonDataList.RemoveAll(eventButton =>
                    {
                        OmenData omenData = (eventButton.eventAction as DustyAmphitheaterOmenDataEventAction).OmenData;
                        return AssetsReference.Instance.PlayerCurrentOmens.RuntimeOmens[i].OmenData == omenData;
                    });
                }
                //remove OnNewRuneOmenData instances if needed
                for (int i = tmpEventButtonDataList.Count - 1; i >= 0; i--)
                {
                    OmenData omenData = (tmpEventButtonDataList[i].eventAction as DustyAmphitheaterOmenDataEventAction).OmenData;
                    if (omenData is OnNewRuneOmenData)
                    {
                        OnNewRuneOmenData onNewRuneOmenData = omenData as OnNewRuneOmenData;
                        // Options that neither add runes nor replace all runes need a specific
                        // rune index, and adding options need an empty slot. Replace-all options
                        // are always kept.
                        if (!onNewRuneOmenData.AddRune && !onNewRuneOmenData.ReplaceAllRunes)
                        {
                            if (onNewRuneOmenData.GetSpecificRuneIndex() == -1)
                            {
                                tmpEventButtonDataList.Remove(tmpEventButtonDataList[i]);
                            }
                        }
                        else if (onNewRuneOmenData.AddRune)
                        {
                            if (onNewRuneOmenData.GetEmptyIndex() == -1)
                            {
                                tmpEventButtonDataList.Remove(tmpEventButtonDataList[i]);
                            }
                        }
                    }
                }
                if (tmpEventButtonDataList.Count == 0)
                {
                    return new EventButtonData[] { skipButton };
                }
                // The picked part is no longer than what is left: 2 remaining with 3 to pick gives
                // 2 picks. Fixed buttons follow the picks.
                finalEventButtonDatas = new EventButtonData[Mathf.Min(tmpEventButtonDataList.Count, randomButtonAmountToPick) + fixedEventButtonDatas.Length];
                //then, pick random
                previousCopy = tmpEventButtonDataList.PickRandom(randomButtonAmountToPick);
            }
            else
            {
                if (ancestralForge && AssetsReference.Instance.DicePool.GetDicesAmount() == 0)
                {
                    return new EventButtonData[] { skipButton };
                }
                // No filtering happens here, so the array is sized for the full pick count: 3
                // picks and 1 fixed button give 4 slots.
                finalEventButtonDatas = new EventButtonData[randomButtonAmountToPick + fixedEventButtonDatas.Length];
                previousCopy = eventButtonDatas.DuplicateAsList().PickRandom(randomButtonAmountToPick);
            }
            //then, fill all picked indexes
            for (int i = 0; i < previousCopy.Count; i++)
            {
                finalEventButtonDatas[i] = previousCopy[i];
            }
            //then, fill with fixed event buttons
            for (int i = 0; i < fixedEventButtonDatas.Length; i++)
            {
                // Fixed buttons start right after the picks: with 2 picks and 1 fixed button, the
                // fixed one lands in slot 2.
                finalEventButtonDatas[i + previousCopy.Count] = fixedEventButtonDatas[i];
            }
            return finalEventButtonDatas;
        }
    }
}
