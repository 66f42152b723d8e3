/*
 * Builds, for the current run, a per-tier pool of omens that the current character may be offered,
 * and tracks which omens have been discovered in the compendium.
 * PopulateCurrentCharacterUnlockedOmenTierOmenDatas first re-locks omens through
 * PopulateLockedOmenDatas. It then gathers the character's own omens and the shared any-character
 * omens tier by tier, and prunes the pool with level gates, the Diceless anomaly predicate and
 * active run modifiers. The discovered system keeps DiscoveredBlessings, a list of asset names, in
 * step with each OmenData's compendium state, and persists the list through saveSystem after every
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Astrea.RunModifiers;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmensListsList", menuName = "Data/Battle/Omens System/Omen Data/OmensList Lists")]
    /// <summary>
    /// Keep track of omenTiers, this is practically a "static" database
    /// </summary>
    public class OmensListsList : ScriptableObject
    {
        [Header("Lists")]
        [SerializeField] private OmensList[] omensLists = null;

		[Header("Progression System")]
		[SerializeField] private Character[] characters = null;
        /// <summary>
        /// Holds omens that join every character's pool; its OmensList is merged into each tier
        /// alongside the current character's own omens.
        /// </summary>
        [SerializeField] private Character anyCharacter = null;
        [SerializeField] private Character moonieCharacter = null;
        [SerializeField] private Character cellariusCharacter = null;
        /// <summary>
        /// Sets the tier order for every per-tier array built here, so index i refers to the same
        /// tier in all of them.
        /// </summary>
        [SerializeField] private OmenTier[] omenTiers = null;
		[SerializeField] private SaveSystem saveSystem = null;
        [SerializeField] private GameController gameController = null;

        [Header("Runtime")]
		[SerializeField] private OmenTierOmenDataList[] currentCharacterUnlockedOmenTierOmenDatas = null;

        public OmenTierOmenDataList[] CurrentCharacterUnlockedOmenTierOmenDatas { get { return currentCharacterUnlockedOmenTierOmenDatas; } }

        /// <summary>
        /// Linear search by tier reference. Returns null when the tier is not in omenTiers or when
        /// no populate call has run yet.
        /// </summary>
        public OmenTierOmenDataList GetCurrentCharacterUnlockedOmenTierOmenDataList(OmenTier omenTier)
        {
            for (int i = 0; i < currentCharacterUnlockedOmenTierOmenDatas.Length; i++)
            {
                if (currentCharacterUnlockedOmenTierOmenDatas[i].omenTier == omenTier)
                {
                    return currentCharacterUnlockedOmenTierOmenDatas[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Order matters here. Omens are re-locked first, because
        /// GetCharacterUnlockedOmenTierOmenDatas skips Locked omens outside daily runs. The
        /// per-tier arrays are then merged by index, and that only lines up because both were built
        /// from omenTiers. Example: if the character has omen A in tier 1 and the any-character
        /// list has omen B in tier 1, entry 1 holds [A, B] before pruning. Both characters passed
        /// in must have an OmensList, because GetOmensList returns null otherwise and the lookup of
        /// OmenDatas throws.
        /// </summary>
        public void PopulateCurrentCharacterUnlockedOmenTierOmenDatas(bool isDailyRun = false)
        {
            PopulateLockedOmenDatas();
            OmenTierOmenDataList[] omenTierOmenDatas = GetCharacterUnlockedOmenTierOmenDatas(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter, isDailyRun);
            OmenTierOmenDataList[] anyCharacterOmenTierOmenDatas = GetCharacterUnlockedOmenTierOmenDatas(anyCharacter, isDailyRun);

            currentCharacterUnlockedOmenTierOmenDatas = new OmenTierOmenDataList[omenTiers.Length];

            for (int i = 0; i < currentCharacterUnlockedOmenTierOmenDatas.Length; i++)
            {
                currentCharacterUnlockedOmenTierOmenDatas[i] = new OmenTierOmenDataList(omenTiers[i]);
            }

            for (int i = 0; i < currentCharacterUnlockedOmenTierOmenDatas.Length; i++)
            {
                currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.AddRange(omenTierOmenDatas[i].omenDatas.Duplicate());
                currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.AddRange(anyCharacterOmenTierOmenDatas[i].omenDatas.Duplicate());
            }

			for (int i = 0; i < currentCharacterUnlockedOmenTierOmenDatas.Length; i++)
			{
	            // MuteForMod omens are dropped only outside daily runs; in a daily run the
	            // predicate is always false.
	            for (int j = 0; j < currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.Count; j++)
	            {
	                // Remove mods omen from the list
	                currentCharacterUnlockedOmenTierOmenDatas[i].omenDatas.RemoveAll(omen => !isDailyRun && omen.MuteForMod);
	            }
			}

            // Level gates apply only outside daily runs. For Moonie at level 1, DaydreamsMask,
            // QuanticFungus and SagesCard are removed; at level 2 only SagesCard is removed; at
            // level 3 nothing is removed. For Cellarius at level 1, CondemnedReliquary is also
            // removed.
            if (!isDailyRun)
            {
                if ((ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == moonieCharacter && !(moonieCharacter.GetCharacterLevel() >= 2)) ||
                    (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == cellariusCharacter && !(cellariusCharacter.GetCharacterLevel() >= 2)))
                {
                    RemoveOmensFromCurrentCharacterUnlockedOmenTierOmenDatas(omen => omen.OmenID == "DaydreamsMask" || omen.OmenID == "QuanticFungus");
                }

                if ((ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == moonieCharacter && !(moonieCharacter.GetCharacterLevel() >= 3)) ||
                    (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == cellariusCharacter && !(cellariusCharacter.GetCharacterLevel() >= 3)))
                {
                    RemoveOmensFromCurrentCharacterUnlockedOmenTierOmenDatas(omen => omen.OmenID == "SagesCard");
                }

                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == cellariusCharacter && !(cellariusCharacter.GetCharacterLevel() >= 2))
                {
                    RemoveOmensFromCurrentCharacterUnlockedOmenTierOmenDatas(omen => omen.OmenID == "CondemnedReliquary");
                }
            }

            // The anomaly delegate decides removal per omen and applies in daily runs as well;
            // when it is null this step is skipped.
            if (ReferenceSingleton<RunModifiersManager>.Instance.DicelessAnomalyRunModifierAction != null)
            {
                RemoveOmensFromCurrentCharacterUnlockedOmenTierOmenDatas(omen => ReferenceSingleton<RunModifiersManager>.Instance.DicelessAnomalyRunModifierAction.Invoke(omen));
            }

            // Each active modifier removes the omens in its BlessingsToMute. The local variable is
            // declared inside the loop, so each predicate sees its own modifier.
            for (int i = 0; i < ReferenceSingleton<RunModifiersManager>.Instance.RunModifiersHandler.ActiveRunModifiers.Count; i++)
            {
                RunModifier activeRunModifier = ReferenceSingleton<RunModifiersManager>.Instance.RunModifiersHandler.ActiveRunModifiers[i];
                
                RemoveOmensFromCurrentCharacterUnlockedOmenTierOmenDatas(omen => activeRunModifier.BlessingsToMute.Contains(omen));
            }
        }
        /// <summary>
        /// Applies one predicate to every tier's list in the current pool. It removes entries in
        /// place and leaves the tier entries themselves untouched.
        /// </summary>
        private void RemoveOmensFromCurrentCharacterUnlockedOmenTierOmenDatas(Func<OmenData, bool> match)
        {
            for (int j = 0; j < currentCharacterUnlockedOmenTierOmenDatas.Length; j++)
            {
                for (int i = 0; i < currentCharacterUnlockedOmenTierOmenDatas[j].omenDatas.Count; i++)
                {
                    currentCharacterUnlockedOmenTierOmenDatas[j].omenDatas.RemoveAll(omen => match(omen));
                }
            }
        }
        /// <summary>
        /// Skipped entirely in demo builds. Otherwise it marks every omen returned by each
        /// character's GetLockedOmenDatas as Locked, overwriting any Discovered or Undiscovered
        /// state the omen had.
        /// </summary>
        public void PopulateLockedOmenDatas()
        {
            if (!gameController.IsDemo)
            {
                List<OmenData> lockedOmenData = new List<OmenData>();
                for (int i = 0; i < characters.Length; i++)
                {
                    lockedOmenData.AddRange(characters[i].GetLockedOmenDatas());
                }

                for (int i = 0; i < lockedOmenData.Count; i++)
                {
                    lockedOmenData[i].SetCompendiumItemState(CompendiumItemState.Locked);
                }
            }
        }
        /// <summary>
        /// Returns one fresh list per tier, in omenTiers order. An omen is kept when it is unlocked
        /// or the run is daily, and when the build is not a demo or the omen is not MuteForDemo. It
        /// is then placed into the entry whose tier matches its own. Omens whose tier is missing
        /// from omenTiers are dropped.
        /// </summary>
        private OmenTierOmenDataList[] GetCharacterUnlockedOmenTierOmenDatas(Character character, bool isDailyRun)
        {
            OmenTierOmenDataList[] omenTiersOmenDatas = new OmenTierOmenDataList[omenTiers.Length];

            for (int i = 0; i < omenTiersOmenDatas.Length; i++)
            {
                omenTiersOmenDatas[i] = new OmenTierOmenDataList(omenTiers[i]);
            }

			// Working on a duplicate keeps the loops below from touching the OmensList's own list.
			List<OmenData> characterOmenDatas = GetOmensList(character).OmenDatas.Duplicate();
            for (int i = 0; i < omenTiersOmenDatas.Length; i++)
            {
                for (int j = 0; j < characterOmenDatas.Count; j++)
                {
                    OmenData omenData = characterOmenDatas[j];

                    if ( ( isDailyRun ||  omenData.CompendiumItemState != CompendiumItemState.Locked) && 
                        ( !gameController.IsDemo || !omenData.MuteForDemo) 
                        )
                    {
                        if (omenData.OmenTier == omenTiersOmenDatas[i].omenTier)
                        {
                            omenTiersOmenDatas[i].omenDatas.Add(omenData);
                        }
                    }
                }
            }

            return omenTiersOmenDatas;
        }

        /// <summary>
        /// Asks each OmensList in array order and returns the first non-null match. Returns null if
        /// no list has the name or if omensLists is empty.
        /// </summary>
        public OmenData GetOmenData(string omenName)
        {
            OmenData omenData = null;
            for (int i = 0; i < omensLists.Length; i++)
            {
                omenData = omensLists[i].GetOmenData(omenName);
                
                if (omenData != null)
                {
                    return omenData;
                }
            }
            return omenData;
        }
		public OmensList[] GetAllOmensList()
		{
			return omensLists;
		}
        public OmensList GetOmensList(Character character)
        {
            for (int i = 0; i < omensLists.Length; i++)
            {
                if (omensLists[i].Character == character)
                {
                    return omensLists[i];
                }
            }

            return null;
        }

		#region DISCOVERED SYSTEM

		/// <summary>
		/// Holds asset names, not IDs, which are compared against OmenData.name below.
		/// </summary>
		public List<string> DiscoveredBlessings = new List<string>();

        /// <summary>
        /// Populate Discovered blessings field
        /// </summary>
		public void LoadDiscoveredBlessings()
		{
			// Called before the checks below, which read DiscoveredBlessings.
			saveSystem.LoadDiscoveredBlessings();

			// Merge all Omens in one list
			List<OmenData> omenDatas = new List<OmenData>();
			for (int i = 0; i < omensLists.Length; i++)
			{
				omenDatas.AddRange(omensLists[i].OmenDatas);
			}

			// Validate them from the discovered saved list, also validate the items with the most recent namings
			for (int i = 0; i < omenDatas.Count; i++)
			{
                // Locked omens keep their state. Each other omen becomes Discovered when its name
                // is saved, or when its name matches one of the listed pairs and the other
                // spelling of the pair is saved; otherwise it becomes Undiscovered.
                if (omenDatas[i].CompendiumItemState != CompendiumItemState.Locked)
                {
                    if (DiscoveredBlessings.Contains(omenDatas[i].name)
                        || omenDatas[i].name == "BehenianHourglassOmenData" && DiscoveredBlessings.Contains("BehenianChakramOmenData")
                        || omenDatas[i].name == "VacuumWingsOmenData" && DiscoveredBlessings.Contains("VacuumsWingsOmenData")
                        || omenDatas[i].name == "IlluminatingCompassOmenData" && DiscoveredBlessings.Contains("IluminatingCompassOmenData")
                        || omenDatas[i].name == "RegalKhepreshOmenData" && DiscoveredBlessings.Contains("TaintedKhepreshOmenData")
                        || omenDatas[i].name == "ContemplationSarcophagusOmenData" && DiscoveredBlessings.Contains("ContemplationSarcophogusOmenData"))
                    {
                        omenDatas[i].SetCompendiumItemState(CompendiumItemState.Discovered);
                    }
                    else
                    {
                        omenDatas[i].SetCompendiumItemState(CompendiumItemState.Undiscovered);
                    }
                }
            }
		}
		/// <summary>
		/// Does nothing in demo builds, including no save. Locked omens are neither marked nor
		/// added. The save call runs even when nothing was added.
		/// </summary>
		public void BlessingsDiscovered(List<OmenData> omenDatas)
        {
			if (gameController.IsDemo)
				return;

			for (int i = 0; i < omenDatas.Count; i++)
			{
				// Add them to discovered blessings
				if (omenDatas[i].CompendiumItemState != CompendiumItemState.Locked)
				{
					omenDatas[i].SetCompendiumItemState(CompendiumItemState.Discovered);
					DiscoveredBlessings.Add(omenDatas[i].name);
				}
			}
				
			saveSystem.SaveDiscoveredBlessings(true);
		}
		/// <summary>
		/// Single-omen form of BlessingsDiscovered with the same demo and Locked rules; it also
		/// saves unconditionally outside demo builds.
		/// </summary>
		public void BlessingDiscovered(OmenData omenData)
		{
			if (gameController.IsDemo)
				return;

			if (omenData.CompendiumItemState != CompendiumItemState.Locked)
			{
				omenData.SetCompendiumItemState(CompendiumItemState.Discovered);
				DiscoveredBlessings.Add(omenData.name);
			}

			saveSystem.SaveDiscoveredBlessings(true);
		}

		/// <summary>
		/// Goes through BlessingsDiscovered, so Locked omens stay Locked and demo builds change
		/// nothing.
		/// </summary>
		public void SetAllBlessingsToDiscovered()
		{
            List<OmenData> omenDatas = new List<OmenData>();

            OmensList[] omensLists = GetAllOmensList();
			for (int i = 0; i < omensLists.Length; i++)
			{
                omenDatas.AddRange(omensLists[i].OmenDatas);
			}

            BlessingsDiscovered(omenDatas);
		}
		/// <summary>
		/// First resets every omen to Undiscovered and then re-locks them (re-locking does nothing
		/// in a demo). After that it empties the saved name list and persists it, so the next
		/// LoadDiscoveredBlessings finds nothing discovered.
		/// </summary>
		public void SetAllBlessingsToUndiscoveredOrLocked()
		{
			SetAllBlessingsToUndiscovered();
			PopulateLockedOmenDatas();

			DiscoveredBlessings.Clear();
			saveSystem.SaveDiscoveredBlessings(true);
		}
		/// <summary>
		/// Overwrites every state including Locked, and leaves DiscoveredBlessings and the save
		/// untouched.
		/// </summary>
		public void SetAllBlessingsToUndiscovered()
		{
            OmensList[] omensLists = GetAllOmensList();
			for (int i = 0; i < omensLists.Length; i++)
			{
                List<OmenData> omenDatas = omensLists[i].OmenDatas;
				for (int j = 0; j < omenDatas.Count; j++)
				{
					omenDatas[j].SetCompendiumItemState(CompendiumItemState.Undiscovered);
				}
			}
		}
		/// <summary>
		/// Counts only omens whose state is Discovered. Both this method and GetBlessingsTotal
		/// return float, so the two can be divided without integer truncation.
		/// </summary>
		public float GetBlessingsDiscoveredAmount()
		{
			float discoveredOmensAmount = 0;
			for (int i = 0; i < omensLists.Length; i++)
			{
                List<OmenData> omenDatas = omensLists[i].OmenDatas;
                for (int j = 0; j < omenDatas.Count; j++)
                {
                    if (omenDatas[j].CompendiumItemState == CompendiumItemState.Discovered)
                    {
						discoveredOmensAmount++;
                    }
                }
			}

			return discoveredOmensAmount;
		}
        public float GetBlessingsTotal()
        {
			float totalOmensAmount = 0;
			for (int i = 0; i < omensLists.Length; i++)
			{
				totalOmensAmount += omensLists[i].OmenDatas.Count;
			}

			return totalOmensAmount;
        }

		/// <summary>
		/// The character must have an OmensList, because a null from GetOmensList makes this throw.
		/// </summary>
		public float GetCharacterBlessingsDiscoveredAmount(Character character)
		{
			float discoveredOmensAmount = 0;

            List<OmenData> omenDatas = GetOmensList(character).OmenDatas;
            for (int j = 0; j < omenDatas.Count; j++)
            {
                if (omenDatas[j].CompendiumItemState == CompendiumItemState.Discovered)
                {
					discoveredOmensAmount++;
                }
            }

			return discoveredOmensAmount;
		}

		#endregion
		
        /// <summary>
        /// Pairs a tier with the omens collected for it. The list starts empty, and the constructor
        /// only sets the tier.
        /// </summary>
        [System.Serializable]
        public class OmenTierOmenDataList
        {
            public OmenTier omenTier = null;
            public List<OmenData> omenDatas = new List<OmenData>();

            public OmenTierOmenDataList(OmenTier omenTier)
            {
                this.omenTier = omenTier;
            }
        }
    }
}
