/*
 * Loads die definitions from mod files and either rewrites the faces of an existing die or creates
 * a new player or sentinel die. ModBaseJson deserializes each file into a DiceModification.
 * LoadModInfoFromMod looks each die up by name; for a new die it resolves the tier and character
 * and builds the die through SetDice and SetDiceFacesModded. New dice are then added to the shared
 * dice and reward lists in one batch per mod, and ModIsLoaded raises OnDiceModificationModLoaded a
 * few frames later.
 */
using GalreNia;
using GalreNia.Events;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiceModificationMod", menuName = "Mods/DiceModificationMod")]
    public class DiceModificationMod : ModBaseJson<DiceModificationMod.DiceModificationModInfo, DiceModificationMod.DiceModification>
    {
        public class DiceModification
        {
            public string DieName;
            public string DieTier;
            public string Character;
            public List<DiceFaceMod> DieFaces;
        }

        /// <summary>
        /// One face. ActionName and ActionNumber are parallel arrays of one or two entries, and the
        /// numbers are text parsed by GetActionValueParsed.
        /// </summary>
        public struct DiceFaceMod
        {
            public string[] ActionName; 
            public string[] ActionNumber;
            public bool Timeless;
        }

        public class DiceModificationModInfo
        {
            public string SetId;
            public DiceModification DiceModification;
        }

        [Header("Assets")]
        [SerializeField] private AllDicesList allDicesList;
        [SerializeField] private VoidEvent OnDiceModificationModLoaded;
        [SerializeField] private BattleActions.BattleActionsList battleActionsList;
        [SerializeField] private CharactersList charactersList;
        [SerializeField] private DiceTiersList diceTiersList;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;
        [SerializeField] private AllPlayerDicesList allPlayerDiceList;

        private const string diceModificationsFolder = @"\DiceModifications";

        public override string GetPartModFolder()
        {
            return diceModificationsFolder;
        }

        /// <summary>
        /// Clears the mod dice held in the reward tier lists; PopulateDiceTierDiceListsMods below
        /// fills them again.
        /// </summary>
        public override void InitializeAwake()
        {
            dicesRewardsListsList.ClearDiceTierDiceListsMods();
        }

        protected override List<DiceModificationModInfo> GetModInfoList(List<DiceModificationModInfo> modInfoList, DiceModification deserializedObject, string modId)
        {
            DiceModificationModInfo diceModificationModInfo = new DiceModificationModInfo();
            diceModificationModInfo.SetId = modId;
            diceModificationModInfo.DiceModification = deserializedObject;

            // A file without DieFaces is dropped; otherwise its file name becomes SetId.
            if (diceModificationModInfo.DiceModification != null && diceModificationModInfo.DiceModification.DieFaces != null)
            {
                modInfoList.Add(diceModificationModInfo);
            }
            return modInfoList;
        }

        protected override bool LoadModInfoFromMod(List<DiceModificationModInfo> modInfoList, string publishedId)
        {
            bool hasMod = false;

            var playerDiceMod = new List<PlayerDice>();
            var sentinelDiceMod = new List<CompanionDice>();

            for (int i = 0; i < modInfoList.Count; i++)
            {
                var diceModification = modInfoList[i].DiceModification; 
                // If DieName plus "die" matches a known die, that die is edited; any other name
                // creates a new die.
                Dice diceToModify = allDicesList.GetDice($"{diceModification.DieName}die");

                if (diceToModify != null)
                {
                    // The old faces are kept, so a malformed entry restores them instead of
                    // leaving a half-built array. Examples of malformed entries are fewer than six
                    // faces or a missing second ActionNumber.
                    var previousFacesModded = diceToModify.DiceFacesModded;
                    try
                    {
                        SetDiceFacesModded(diceToModify, diceModification);
                    }
                    catch
                    {
                        diceToModify.DiceFacesModded = previousFacesModded;
                        Debug.Log("MOD ERROR - publishedId: " + publishedId);
                        Debug.Log("MOD ERROR - diceModification.DieName: " + diceModification.DieName);
                    }
                }
                else
                {
                    try
                    {
                        DiceTier diceTier = diceTiersList.GetDiceTier(diceModification.DieTier);
                        string characterString = diceModification.Character;

                        // "neutral" in any letter case maps to the character name "Any".
                        if (characterString.ToLower() == "neutral")
                        {
                            characterString = "Any";
                        }

                        Character character = charactersList.GetCharacter(characterString);

                        // The tier decides the kind of die. A sentinel tier makes a CompanionDice
                        // that goes only to allDicesList. Other tiers make a PlayerDice marked
                        // discovered that also goes to the reward lists.
                        if (diceTier.Sentinel)
                        {
                            CompanionDice companionDice = new CompanionDice();
                            SetDice(companionDice, diceModification);
                            companionDice.Character = character;
                            sentinelDiceMod.Add(companionDice);
                        }
                        else
                        {
                            PlayerDice playerDice = new PlayerDice();
                            SetDice(playerDice, diceModification);
                            playerDice.Character = character;
                            playerDice.SetCompendiumItemState(CompendiumItemState.Discovered);
                            playerDiceMod.Add(playerDice);
                        }
                    } 
                    catch
                    {
                        // The failed entry is logged with its mod id and name and is not added.
                        Debug.Log("MOD ERROR - publishedId: " + publishedId);
                        Debug.Log("MOD ERROR - diceModification.DieName: " + diceModification.DieName);
                    }
                }
                // Set for every entry read, even one whose die failed to build, so ModIsLoaded
                // still runs.
                hasMod = true;
            }

            // New dice are added in one batch after the loop, so the shared lists change only once
            // per mod.
            if (playerDiceMod.Count > 0)
            {
                allPlayerDiceList.DiceMods.AddRange(playerDiceMod);
                dicesRewardsListsList.PopulateDiceTierDiceListsMods(playerDiceMod);
            }

            if (sentinelDiceMod.Count > 0)
            {
                allDicesList.DiceMods.AddRange(sentinelDiceMod);
            }
            return hasMod;
        }

        /// <summary>
        /// Sets up a new die's identity. DieName loses any "+" and goes to the tier's
        /// GetDiceNameWithStars; the result becomes the display name. With spaces removed and "Die"
        /// appended, the same result becomes the object name.
        /// </summary>
        private void SetDice(Dice dice, DiceModification diceModification)
        {
            dice.DiceTier = diceTiersList.GetDiceTier(diceModification.DieTier);
            string diceName = dice.DiceTier.GetDiceNameWithStars(diceModification.DieName.Replace("+", ""));
            dice.name = diceName.Replace(" ", "") + "Die";
            dice.DiceName = diceName;
            dice.Mod = true;
            SetDiceFacesModded(dice, diceModification);
        }

        private void SetDiceFacesModded(Dice diceScriptable, DiceModification diceModification)
        {
            // Always six faces, taken from DieFaces[0] to DieFaces[5]. Extra faces are ignored,
            // and fewer than six throws, which the caller catches.
            diceScriptable.DiceFacesModded = new DiceFace[6];

            for (int i = 0; i < diceScriptable.DiceFacesModded.Length; i++)
            {
                var diceFaceMod = diceModification.DieFaces[i];

                // A single action name makes a one-action face; any other count uses the first two
                // names and the first two numbers.
                if (diceFaceMod.ActionName.Length == 1)
                {
                    diceScriptable.DiceFacesModded[i] = new DiceFace(diceFaceMod.ActionName[0],
                        GetActionValueParsed(diceFaceMod.ActionNumber[0]),
                        battleActionsList.GetBattleAction(diceFaceMod.ActionName[0]));
                }
                else
                {
                    diceScriptable.DiceFacesModded[i] = new DiceFace(diceFaceMod.ActionName[0], 
                        GetActionValueParsed(diceFaceMod.ActionNumber[0]), 
                        battleActionsList.GetBattleAction(diceFaceMod.ActionName[0]), 
                        GetActionValueParsed(diceFaceMod.ActionNumber[1]), 
                        battleActionsList.GetBattleAction(diceFaceMod.ActionName[1]));
                }
                diceScriptable.DiceFacesModded[i].Timeless = diceFaceMod.Timeless;
            }
        }

        protected override void ModIsLoaded()
        {
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 6, () =>
            {
                OnDiceModificationModLoaded.Raise();
            });
        }
    }
}
