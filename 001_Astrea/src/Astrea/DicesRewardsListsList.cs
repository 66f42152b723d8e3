/*
 * Builds the per-run reward dice pools, grouped by tier, for the current character and for a
 * shared any-character set, and keeps each player die's compendium state: locked, undiscovered or
 * discovered. PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList fills both runtime pools from
 * each character's rewards list plus mod dice. It filters out locked, muted or mod dice by run
 * type, then removes dice muted by active run modifiers. The pool getters, GetOriginalDice and
 * DiceDiscovered by default read those pools, so that call must come first. Discovery is stored on
 * each PlayerDice and mirrored by normalized name in DiscoveredDice before each saveSystem save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenu(fileName = "DicesRewardsListsList", menuName = "Data/Battle/Dice System/DicesRewardsLists Lists")]
	public class DicesRewardsListsList : ScriptableObject
	{
		[Header("Lists")]
		[SerializeField]
		private DicesRewardsList[] dicesRewardsLists;

		/// <summary>
		/// starterTier is left out of the current-character GetAllUnlocked getters; dice of hexTier
		/// skip the tier pools in GetOriginalDice.
		/// </summary>
		[Header("Starter Tier")]
		[SerializeField]
		private DiceTier starterTier;
		[SerializeField]
		private DiceTier hexTier;

		[Header("Progression System")]
		[SerializeField]
		private Character[] characters;
		/// <summary>
		/// Character whose rewards list feeds the shared pool in
		/// anyCharacterUnlockedDiceTierDiceList.
		/// </summary>
		[SerializeField]
		private Character anyCharacter;
		/// <summary>
		/// This order sets the index of every per-tier array here: the pools, the unlocked lists
		/// and the rewards lists' DiceTierDiceLists are paired with it by position.
		/// </summary>
		[SerializeField]
		private DiceTier[] diceTiers;
		[SerializeField]
		private SaveSystem saveSystem;
		[SerializeField]
		private AllPlayerDicesList allPlayerDicesList;
		[SerializeField]
		private GameController gameController;

		/// <summary>
		/// Rebuilt by each Populate call, with one entry per diceTiers element in the same order;
		/// the getters below read them, so they need a Populate call first.
		/// </summary>
		[Header("Runtime")]
		[SerializeField]
		private DiceTierDiceList[] currentCharacterUnlockedDiceTierDiceList;
		[SerializeField]
		private DiceTierDiceList[] anyCharacterUnlockedDiceTierDiceList;
      
      /// <summary>
      /// Searched only by GetOriginalDice, after the tier pools and in this order, then hexDice,
      /// then cantBePickedAsRewardDice.
      /// </summary>
      [SerializeField]
      private List<Dice> tutorialDice = new List<Dice>();

      [SerializeField]
      private List<Dice> hexDice = new List<Dice>();

      [SerializeField]
      private List<Dice> cantBePickedAsRewardDice = new List<Dice>();

      /// <summary>
      /// Normalized names of discovered dice with "+" and spaces removed, so "Rock Plate ++" is
      /// stored as "RockPlate" and one entry covers every tier of that die.
      /// </summary>
      public List<string> DiscoveredDice = new List<string>();

      /// <summary>
      /// Matches by reference and returns the first list for the character, or null;
      /// GetCharacterUnlockedDicesRewardsList uses the result without a check.
      /// </summary>
      public DicesRewardsList GetDiceRewardsList(Character character)
      {
         for (int i = 0; i < dicesRewardsLists.Length; i++)
         {
            if (dicesRewardsLists[i].Character == character)
            {
               return dicesRewardsLists[i];
            }
         }
         return null;
      }

      /// <summary>
      /// Rebuilds both runtime pools. Outside daily runs it first refreshes lock states, which the
      /// unlocked-list filter then reads. Each pool starts as empty per-tier lists and receives the
      /// filtered dice by index, then loses dice muted by run modifiers. Starter dice are marked
      /// discovered last.
      /// </summary>
      public void PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList(bool dailyRun = false)
      {
         if (!dailyRun)
         {
            PopulateLockedDice();
         }
         
         currentCharacterUnlockedDiceTierDiceList = new DiceTierDiceList[diceTiers.Length];

         for (int i = 0; i < currentCharacterUnlockedDiceTierDiceList.Length; i++)
         {
            currentCharacterUnlockedDiceTierDiceList[i] = new DiceTierDiceList(diceTiers[i]);
         }

         // The current character comes from PlayerRunData, while the shared pool uses the
         // anyCharacter field.
         DiceTierDiceList[] currentCharacterUnlockedDiceTierDiceList_ = GetCharacterUnlockedDicesRewardsList(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter, dailyRun);

         for (int i = 0; i < currentCharacterUnlockedDiceTierDiceList.Length; i++)
         {
            currentCharacterUnlockedDiceTierDiceList[i].diceList.AddRange(currentCharacterUnlockedDiceTierDiceList_[i].diceList.Duplicate());
         }

         anyCharacterUnlockedDiceTierDiceList = new DiceTierDiceList[diceTiers.Length];

         for (int i = 0; i < anyCharacterUnlockedDiceTierDiceList.Length; i++)
         {
            anyCharacterUnlockedDiceTierDiceList[i] = new DiceTierDiceList(diceTiers[i]);
         }

         var anyCharacterUnlockedDiceTierDiceList_ = GetCharacterUnlockedDicesRewardsList(anyCharacter, dailyRun);

         for (int i = 0; i < anyCharacterUnlockedDiceTierDiceList.Length; i++)
         {
            anyCharacterUnlockedDiceTierDiceList[i].diceList.AddRange(anyCharacterUnlockedDiceTierDiceList_[i].diceList.Duplicate());
         }

         MuteDiceForRunModifiers(currentCharacterUnlockedDiceTierDiceList, dailyRun);
         MuteDiceForRunModifiers(anyCharacterUnlockedDiceTierDiceList, dailyRun);

         CheckStarterDiceDiscovered();
      }

      /// <summary>
      /// Picks the modifier source by context: in a battle scene, the active run modifiers;
      /// otherwise on a daily run, the daily run's modifiers; otherwise the customization panel's
      /// choices. A die is removed when its name without spaces contains any DiceToMute entry
      /// without spaces, case-sensitive, so "Rock Plate" removes "Link Rock Plate++".
      /// </summary>
      private void MuteDiceForRunModifiers(DiceTierDiceList[] diceTierDiceLists, bool dailyRun)
      {
         List<Astrea.RunModifiers.RunModifier> activeRunModifiers = new List<RunModifiers.RunModifier>();
         
         if (GameScenesUtils.IsBattleScene())
         {
            activeRunModifiers = ReferenceSingleton<AssetsReference>.Instance.RunModifiersHandler.ActiveRunModifiers;
         }
         else if (dailyRun)
         {
            activeRunModifiers = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.DailyRunRunModifiers;
         }
         else
         {
            activeRunModifiers.AddRange(ModifiersPanel.Instance.GetRunCustomizationActiveRunModifiers());
         }

         for (int i = 0; i < activeRunModifiers.Count; i++)
         {
            var activeRunModifier = activeRunModifiers[i];

            for (int ii = 0; ii < diceTierDiceLists.Length; ii++)
            {
               diceTierDiceLists[ii].diceList.RemoveAll(die =>
               {
                  for (int diceIndex = 0; diceIndex < activeRunModifier.DiceToMute.Count; diceIndex++)
                  {
                     if (die.DiceName.Replace(" ", "").Contains(activeRunModifier.DiceToMute[diceIndex].Replace(" ", "")))
                     {
                        return true;
                     }
                  }

                  return false;
               });
            }
         }
      }

      /// <summary>
      /// Does nothing in a demo. Collects locked faces and names from every character, then marks
      /// matching dice in all rewards lists as Locked. Face matching checks the first face. Name
      /// matching strips spaces and "+" from the die name but only spaces from the locked name, so
      /// "RockPlate" locks "Rock Plate ++". It only ever sets Locked and never clears it.
      /// </summary>
      public void PopulateLockedDice()
      {
         if (gameController.IsDemo)
         {
            return;
         }

         List<DiceFace> diceFacesLocked = new List<DiceFace>();
         List<string> diceNamesLocked = new List<string>();

         for (int characterIndex = 0; characterIndex < characters.Length; characterIndex++)
         {
            diceFacesLocked.AddRange(characters[characterIndex].GetLockedDiceFaces());
            diceNamesLocked.AddRange(characters[characterIndex].GetLockedDiceNames());
         }

         for (int lockedDiceFaceIndex = 0; lockedDiceFaceIndex < diceFacesLocked.Count; lockedDiceFaceIndex++)
         {
            var lockedDiceFace = diceFacesLocked[lockedDiceFaceIndex];

            for (int diceListIndex = 0; diceListIndex < dicesRewardsLists.Length; diceListIndex++)
            {
               var dices = dicesRewardsLists[diceListIndex].GetAllDice(false);

               for (int diceIndex = 0; diceIndex < dices.Count; diceIndex++)
               {
                  var dice = dices[diceIndex];

                  if (CheckIfDieHasDiceFace(dice, lockedDiceFace))
                  {
                     (dice as PlayerDice).SetCompendiumItemState(CompendiumItemState.Locked);
                  }
               }
            }
         }

         for (int lockedDiceNameIndex = 0; lockedDiceNameIndex < diceNamesLocked.Count; lockedDiceNameIndex++)
         {
            var lockedDiceName = diceNamesLocked[lockedDiceNameIndex];

            for (int diceListIndex = 0; diceListIndex < dicesRewardsLists.Length; diceListIndex++)
            {
               var dices = dicesRewardsLists[diceListIndex].GetAllDice(false);

               for (int diceIndex = 0; diceIndex < dices.Count; diceIndex++)
               {
                  var dice = dices[diceIndex] as PlayerDice;

                  // Skips dice the face pass already locked.
                  if (dice.CompendiumItemState != CompendiumItemState.Locked && dice.DiceName.Replace(" ", "").Replace("+", "") == lockedDiceName.Replace(" ", ""))
                  {
                     dice.SetCompendiumItemState(CompendiumItemState.Locked);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Compares only the die's first face. When the checked face has a second action, its main
      /// and second actions must equal the die face's main and second actions, and the die face
      /// must have a second action. Otherwise the checked action may equal either the die face's
      /// main or its second action, so a face with only action A matches a first face that pairs B
      /// with A.
      /// </summary>
      private bool CheckIfDieHasDiceFace(Dice dice, DiceFace diceFaceToCheck)
      {
         var firstDiceFace = dice.GetDiceFaces(false).First();

         if (diceFaceToCheck.EnableSecondAction)
         {
            bool main = false;
            bool sec = false;

            if (diceFaceToCheck.BattleAction == firstDiceFace.BattleAction)
            {
               main = true;
            }

            if (firstDiceFace.EnableSecondAction && diceFaceToCheck.SecondBattleAction == firstDiceFace.SecondBattleAction)
            {
               sec = true;
            }

            if (main && sec)
            {
               return true;
            }
         }
         else
         {
            if (diceFaceToCheck.BattleAction == firstDiceFace.BattleAction)
            {
               return true;
            }

            if (firstDiceFace.EnableSecondAction && diceFaceToCheck.BattleAction == firstDiceFace.SecondBattleAction)
            {
               return true;
            }
         }
         
         return false;
      }

      /// <summary>
      /// Builds per-tier lists for one character. The base lists are taken by index, so the rewards
      /// list's DiceTierDiceLists must follow diceTiers order and be at least as long. Mod lists
      /// are then appended wherever their tier matches, in any order. Daily runs drop only mod dice
      /// and keep locked ones; other runs drop locked dice and dice flagged MuteForMod.
      /// </summary>
      private DiceTierDiceList[] GetCharacterUnlockedDicesRewardsList(Character character, bool dailyRun)
      {
         var unlockedDiceTierDiceList = new DiceTierDiceList[diceTiers.Length];

         for (int i = 0; i < unlockedDiceTierDiceList.Length; i++)
         {
            unlockedDiceTierDiceList[i] = new DiceTierDiceList(diceTiers[i]);
         }

         var dicesRewardsList = GetDiceRewardsList(character);
         var diceTierDiceLists = dicesRewardsList.DiceTierDiceLists;

         for (int i = 0; i < unlockedDiceTierDiceList.Length; i++)
         {
            // Replaces the empty list made just above.
            unlockedDiceTierDiceList[i].diceList = diceTierDiceLists[i].diceList.Duplicate();
         }

         var diceTierDiceListsMods = GetDiceRewardsList(character).DiceTierDiceListsMods;

         for (int i = 0, ii = 0; i < unlockedDiceTierDiceList.Length; i++)
         {
            for (ii = 0; ii < diceTierDiceListsMods.Length; ii++)
            {
               if (unlockedDiceTierDiceList[i].tier == diceTierDiceListsMods[ii].tier)
               {
                  unlockedDiceTierDiceList[i].diceList.AddRange(diceTierDiceListsMods[ii].diceList);
               }
            }
         }

         for (int i = 0; i < unlockedDiceTierDiceList.Length; i++)
         {
            // Casts every die to PlayerDice, so these lists must hold PlayerDice.
            unlockedDiceTierDiceList[i].diceList.RemoveAll(die =>
            {
               var plaDie = die as PlayerDice;
               
               if (dailyRun)
               {
                  return plaDie.Mod;
               }
               else
               {
                  return plaDie.CompendiumItemState == CompendiumItemState.Locked || plaDie.MuteForMod;
               }
            });
         }

         return unlockedDiceTierDiceList;
      }

      /// <summary>
      /// Starter dice of the current character that are undiscovered or locked go to DiceDiscovered
      /// with the flag set. Exactly those dice become Discovered, locked ones included, and other
      /// tiers are left alone.
      /// </summary>
      private void CheckStarterDiceDiscovered()
      {
         var defaultDice = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterDice.DefaultInventoryItems;
         List<Dice> undiscoveredStarterDice = new List<Dice>();

         for (int diceIndex = 0; diceIndex < defaultDice.Count; diceIndex++)
         {
            PlayerDice playerDie = defaultDice[diceIndex].dice as PlayerDice;

            if (playerDie.CompendiumItemState == CompendiumItemState.Undiscovered || playerDie.CompendiumItemState == CompendiumItemState.Locked)
            {
               undiscoveredStarterDice.Add(defaultDice[diceIndex].dice);
            }
         }

         if (undiscoveredStarterDice.Count > 0)
         {
            DiceDiscovered(undiscoveredStarterDice, true);
         }
      }

      /// <summary>
      /// Loads through saveSystem first, then sets each non-locked player die to Discovered if its
      /// normalized name is in DiscoveredDice, and to Undiscovered otherwise. Locked dice keep
      /// their state, so locks from PopulateLockedDice survive a load.
      /// </summary>
      public void LoadDiscoveredDice()
      {
         saveSystem.LoadDiscoveredDice();

         List<Dice> allPlayerDices = allPlayerDicesList.dice;

         for (int i = 0; i < allPlayerDices.Count; i++)
         {
            PlayerDice playerDice = allPlayerDices[i] as PlayerDice;

            if (playerDice.CompendiumItemState != CompendiumItemState.Locked)
            {
               if (DiscoveredDice.Contains(GetDieNameWithoutPlusAndSpaces(playerDice)))
               {
                  playerDice.SetCompendiumItemState(CompendiumItemState.Discovered);
               }
               else
               {
                  playerDice.SetCompendiumItemState(CompendiumItemState.Undiscovered);
               }
            }
         }
      }

      /// <summary>
      /// Does nothing in a demo. For each die not yet discovered, it records the normalized name
      /// once. Unless dontGetOtherTiersDiscover is set, it marks every die with that name across
      /// the current-character pools, or across the shared pools when none is found, so discovering
      /// "Boost+" also marks "Boost" and "Boost++" there. That search needs the runtime pools
      /// populated, and a die absent from both pools is not marked itself. The changes are saved at
      /// the end.
      /// </summary>
      public void DiceDiscovered(List<Dice> dice, bool dontGetOtherTiersDiscover = false)
      {
         if (gameController.IsDemo)
         {
            return;
         }

         List<Dice> diceToDiscover = new List<Dice>();

         for (int i = 0; i < dice.Count; i++)
         {
            PlayerDice playerDice = dice[i] as PlayerDice;

            if (playerDice.CompendiumItemState != CompendiumItemState.Discovered)
            {
               if (!dontGetOtherTiersDiscover)
               {
                  List<Dice> diceFromAllTierWithSameDiceType = GetDiceFromAllTierWithSameDiceType(GetDieNameWithoutPlusAndSpaces(playerDice), currentCharacterUnlockedDiceTierDiceList);

                  if (diceFromAllTierWithSameDiceType.Count == 0)
                  {
                     diceFromAllTierWithSameDiceType = GetDiceFromAllTierWithSameDiceType(GetDieNameWithoutPlusAndSpaces(playerDice), anyCharacterUnlockedDiceTierDiceList);
                  }

                  diceToDiscover.AddRange(diceFromAllTierWithSameDiceType);
               }
               else
               {
                  diceToDiscover.Add(playerDice);
               }
               
               DiscoveredDice.AddIfNotAlreadyOnList(GetDieNameWithoutPlusAndSpaces(playerDice));
            }
         }

         for (int i = 0; i < diceToDiscover.Count; i++)
         {
            (diceToDiscover[i] as PlayerDice).SetCompendiumItemState(CompendiumItemState.Discovered);
         }

         saveSystem.SaveDiscoveredDice(true);
      }

      /// <summary>
      /// Exact, case-sensitive match on the normalized name across all tiers of the given pools.
      /// </summary>
      private List<Dice> GetDiceFromAllTierWithSameDiceType(string diceTypeName, DiceTierDiceList[] diceTierDiceLists)
      {
         List<Dice> dices = new List<Dice>();

         for (int diceTierDiceListIndex = 0; diceTierDiceListIndex < diceTierDiceLists.Length; diceTierDiceListIndex++)
         {
            DiceTierDiceList diceTierDiceList = diceTierDiceLists[diceTierDiceListIndex];

            for (int i = 0; i < diceTierDiceList.diceList.Count; i++)
            {
               var dice = diceTierDiceList.diceList[i];

               if (GetDieNameWithoutPlusAndSpaces(dice) == diceTypeName)
               {
                  dices.Add(dice);
               }
            }
         }

         return dices;
      }

      /// <summary>
      /// Looks each face up in the current character's full rewards lists rather than the filtered
      /// pools, so locked or muted dice still match; it falls back to the lists of
      /// PlayerRunData.AnyCharacter. All matches become Discovered. Unlike DiceDiscovered, it has
      /// no demo check.
      /// </summary>
      public void DiceFacesDiscovered(DiceFace[] diceFaces)
      {
         List<Dice> diceToDiscover = new List<Dice>();

         for (int diceFaceIndex = 0; diceFaceIndex < diceFaces.Length; diceFaceIndex++)
         {
            var dices = GetDiceFromAllTierWithSameDiceFaceForDiscoveredDice(diceFaces[diceFaceIndex], GetDiceRewardsList(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter).DiceTierDiceLists);

            if (dices.Count == 0)
            {
               dices = GetDiceFromAllTierWithSameDiceFaceForDiscoveredDice(diceFaces[diceFaceIndex], GetDiceRewardsList(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AnyCharacter).DiceTierDiceLists);
            }

            diceToDiscover.AddRange(dices);
            // Skipped when no die in either list has the face; a name can be added twice, unlike in
            // DiceDiscovered.
            if (dices.Count > 0)
            {
               DiscoveredDice.Add(GetDieNameWithoutPlusAndSpaces(dices.First()));
            }
         }

         for (int i = 0; i < diceToDiscover.Count; i++)
         {
            (diceToDiscover[i] as PlayerDice).SetCompendiumItemState(CompendiumItemState.Discovered);
         }

         saveSystem.SaveDiscoveredDice(true);
      }

      /// <summary>
      /// A die matches when its first face fits the given face per CheckIfDieHasDiceFace.
      /// </summary>
      private List<Dice> GetDiceFromAllTierWithSameDiceFaceForDiscoveredDice(DiceFace diceFace, DiceTierDiceList[] diceTierDiceLists)
      {
         List<Dice> dices = new List<Dice>();

         for (int i = 0; i < diceTierDiceLists.Length; i++)
         {
            var diceList = diceTierDiceLists[i].diceList;
            
            for (int ii = 0; ii < diceList.Count; ii++)
            {
               var dice = diceList[ii];

               if (CheckIfDieHasDiceFace(dice, diceFace))
               {
                  dices.Add(dice);
               }
            }
         }

         return dices;
      }

      /// <summary>
      /// For example, "Rock Plate ++" becomes "RockPlate"; this is the key shared by DiscoveredDice
      /// and the discovery lookups.
      /// </summary>
      private string GetDieNameWithoutPlusAndSpaces(Dice die)
      {
         return die.DiceName.Replace("+", "").Replace(" ", "");
      }
      
      /// <summary>
      /// Marks every player die Discovered, locked ones too. It rebuilds the name list from scratch
      /// so the list holds one entry per normalized name, then saves.
      /// </summary>
      public void SetAllDiceToDiscovered()
      {
         DiscoveredDice.Clear();

         List<Dice> allPlayerDices = allPlayerDicesList.dice;

         for (int i = 0; i < allPlayerDices.Count; i++)
         {
            PlayerDice playerDice = allPlayerDices[i] as PlayerDice;

            playerDice.SetCompendiumItemState(CompendiumItemState.Discovered);

            DiscoveredDice.AddIfNotAlreadyOnList(GetDieNameWithoutPlusAndSpaces(playerDice));
         }

         saveSystem.SaveDiscoveredDice(true);
      }

      /// <summary>
      /// The reset must come before PopulateLockedDice, which only adds locks and never clears
      /// them. In a demo no locks are set, so every die ends Undiscovered.
      /// </summary>
      public void SetAllDiceToUndiscoveredOrLocked()
      {
         SetAllDiceToUndiscovered();

         PopulateLockedDice();
         DiscoveredDice.Clear();

         saveSystem.SaveDiscoveredDice(true);
      }
      
      public void SetAllDiceToUndiscovered()
      {
         List<Dice> allPlayerDices = allPlayerDicesList.dice;

         for (int i = 0; i < allPlayerDices.Count; i++)
         {
            PlayerDice playerDice = allPlayerDices[i] as PlayerDice;

            playerDice.SetCompendiumItemState(CompendiumItemState.Undiscovered);
         }
      }

      /// <summary>
      /// Finds the pool by tier reference; returns null when the tier is not in diceTiers.
      /// </summary>
      public DiceTierDiceList GetCurrentCharacterUnlockedDiceTierDiceList(DiceTier diceTier)
      {
         for (int i = 0; i < currentCharacterUnlockedDiceTierDiceList.Length; i++)
         {
            if (currentCharacterUnlockedDiceTierDiceList[i].tier == diceTier)
            {
               return currentCharacterUnlockedDiceTierDiceList[i];
            }
         }

         return null;
      }

      public DiceTierDiceList GetAnyCharacterUnlockedDiceTierDiceList(DiceTier diceTier)
      {
         for (int i = 0; i < anyCharacterUnlockedDiceTierDiceList.Length; i++)
         {
            if (anyCharacterUnlockedDiceTierDiceList[i].tier == diceTier)
            {
               return anyCharacterUnlockedDiceTierDiceList[i];
            }
         }

         return null;
      }

      /// <summary>
      /// Leaves out the starter tier and the given tier; the shared-pool variant below leaves out
      /// only the given tier. The returned list holds the pool's own die references.
      /// </summary>
      public List<Dice> GetAllUnlockedDiceButTierCurrentCharacter(DiceTier diceTier)
      {
         List<Dice> dices = new List<Dice>();

         for (int i = 0; i < currentCharacterUnlockedDiceTierDiceList.Length; i++)
         {
            if (currentCharacterUnlockedDiceTierDiceList[i].tier != starterTier && currentCharacterUnlockedDiceTierDiceList[i].tier != diceTier)
            {
               dices.AddRange(currentCharacterUnlockedDiceTierDiceList[i].diceList);
            }
         }

         return dices;
      }

      public List<Dice> GetAllUnlockedDiceButTierAnyCharacter(DiceTier diceTier)
      {
         List<Dice> dices = new List<Dice>();

         for (int i = 0; i < anyCharacterUnlockedDiceTierDiceList.Length; i++)
         {
            if (anyCharacterUnlockedDiceTierDiceList[i].tier != diceTier)
            {
               dices.AddRange(anyCharacterUnlockedDiceTierDiceList[i].diceList);
            }
         }

         return dices;
      }

      public List<Dice> GetAllUnlockedDiceCurrentCharacter()
      {
         List<Dice> dices = new List<Dice>();

         for (int i = 0; i < currentCharacterUnlockedDiceTierDiceList.Length; i++)
         {
            if (currentCharacterUnlockedDiceTierDiceList[i].tier != starterTier)
            {
               dices.AddRange(currentCharacterUnlockedDiceTierDiceList[i].diceList);
            }
         }

         return dices;
      }

      public List<Dice> GetAllUnlockedDiceAnyCharacter()
      {
         List<Dice> dices = new List<Dice>();

         for (int i = 0; i < anyCharacterUnlockedDiceTierDiceList.Length; i++)
         {
            dices.AddRange(anyCharacterUnlockedDiceTierDiceList[i].diceList);
         }

         return dices;
      }

      /// <summary>
      /// Maps a die, possibly an Instantiate copy, back to its source asset by lowercased name with
      /// "(Clone)" removed, so "Boost(Clone)" is matched as "boost". Dice outside hexTier are
      /// searched in the current-character pool of their tier, then in the shared pool. Then
      /// tutorialDice, hexDice and cantBePickedAsRewardDice are searched. Dice removed from the
      /// pools by locks or muting are found only in those fallback lists. Returns the first match,
      /// or null.
      /// </summary>
      public Dice GetOriginalDice(Dice dice)
      {
         string diceName = dice.name.Replace("(Clone)", "").ToLower();

         if (dice.DiceTier != hexTier)
         {
            List<Dice> dices = GetCurrentCharacterUnlockedDiceTierDiceList(dice.DiceTier).diceList;
   
            for (int i = 0; i < dices.Count; i++)
            {
               Dice diceFromOriginallyList = dices[i];
   
               if (diceName == diceFromOriginallyList.name.ToLower())
               {
                  return diceFromOriginallyList;
               }
            }
            
            dices = GetAnyCharacterUnlockedDiceTierDiceList(dice.DiceTier).diceList;
   
            for (int i = 0; i < dices.Count; i++)
            {
               Dice diceFromOriginallyList = dices[i];
   
               if (diceName == diceFromOriginallyList.name.ToLower())
               {
                  return diceFromOriginallyList;
               }
            }
         }

         for (int i = 0; i < tutorialDice.Count; i++)
         {
            Dice diceFromOriginallyList = tutorialDice[i];

            if (diceName == diceFromOriginallyList.name.ToLower())
            {
               return diceFromOriginallyList;
            }
         }

         for (int i = 0; i < hexDice.Count; i++)
         {
            Dice diceFromOriginallyList = hexDice[i];

            if (diceName == diceFromOriginallyList.name.ToLower())
            {
               return diceFromOriginallyList;
            }
         }

         for (int i = 0; i < cantBePickedAsRewardDice.Count; i++)
         {
            Dice diceFromOriginallyList = cantBePickedAsRewardDice[i];

            if (diceName == diceFromOriginallyList.name.ToLower())
            {
               return diceFromOriginallyList;
            }
         }

         return null;
      }

      /// <summary>
      /// Passes the mod dice to every rewards list; they reach the pools only through the next
      /// Populate call, which reads DiceTierDiceListsMods.
      /// </summary>
      public void PopulateDiceTierDiceListsMods(List<PlayerDice> diceMods)
      {
         for (int i = 0; i < dicesRewardsLists.Length; i++)
         {
            dicesRewardsLists[i].PopulateDiceTierDiceListsMods(diceMods);
         }
      }

      /// <summary>
      /// Clears mods in every rewards list, passing diceTiers to each.
      /// </summary>
      public void ClearDiceTierDiceListsMods()
      {
         for (int i = 0; i < dicesRewardsLists.Length; i++)
         {
            dicesRewardsLists[i].ClearDiceTierDiceListsMods(diceTiers);
         }
      }
   }
}
