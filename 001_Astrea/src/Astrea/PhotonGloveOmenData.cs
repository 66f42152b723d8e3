/*
 * Raises the purification the player deals by a per-die-tier amount. Initialize adds a modifier to
 * PurifyOmensHandler's start-modifier list. The modifier looks at the action BattleHandler reports
 * as current and, when it is a die whose tier has an entry, returns the amount plus that entry's
 * increase. The description writes one localized line per entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Astrea;
using UnityEngine.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PhotonGloveOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/PhotonGlove Omen Data")]
    public class PhotonGloveOmenData : OmenData
    {
        [System.Serializable]
        public class PhotonGloveValues
        {
            public DiceTier diceTier;
            public int purifyIncreaseAmount;
        }

        [Header("Azimuth Ring")]
        [SerializeField] List<PhotonGloveValues> photonGloveValues;

        Func<int, int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (purifyAmount) =>
            {
                // A null action, a non-die action or an unlisted tier returns purifyAmount
                // unchanged and plays no shake; for example, an entry of +2 for the die's tier
                // turns 3 into 5.
                ActionInstance currentActionInstance = ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance;

                if (currentActionInstance != null && currentActionInstance is DiceInstance)
                {
                    DiceInstance currentDiceInstance = currentActionInstance as DiceInstance;
                    for (int i = 0; i < photonGloveValues.Count; i++)
                    {
                        if (photonGloveValues[i].diceTier == currentDiceInstance.Dice.DiceTier)
                        {
                            omenInstance.PlayOmenShakeFeedback();
                            return purifyAmount + photonGloveValues[i].purifyIncreaseAmount;
                        }
                    }
                }

                return purifyAmount;
            };

            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyStartModifierOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyStartModifierOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            string convertedDescription = "";

            // Lines are joined with newlines and no trailing one; an empty list gives an empty
            // description.
            for (int i = 0; i < photonGloveValues.Count; i++)
            {
                string dieTierText = photonGloveValues[i].diceTier.GetLocalizedDiceTierWithDie();
                convertedDescription += UnityEngine.Localization.SmartFormat.Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("IncreasePurificationDealtBySpecificDie"), dieTierText, photonGloveValues[i].purifyIncreaseAmount);
                if(i < photonGloveValues.Count - 1)
                {
                    convertedDescription += "\n";
                }
            }

            return convertedDescription;
        }
    }
}
