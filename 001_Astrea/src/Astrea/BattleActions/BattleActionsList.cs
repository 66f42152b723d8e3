/*
 * Holds the registry of battle action assets and resolves a name to one of them. GetBattleAction
 * first strips spaces and "Action" from the requested name and, if the result is a key of
 * actionsChangedPostReleaseDictionary, swaps it for the mapped name. It then compares that name
 * case-insensitively with each asset name that also has "Action" removed. If that fails, it
 * retries with the requested name minus spaces against the full asset names, and it logs and
 * returns null when neither pass matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "BattleActionsList", menuName = "Data/Battle/Battle Actions/Battle Actions List")]
    public class BattleActionsList : ScriptableObject
    {
		[Header("Battle Actions")]
		public List<BattleAction> battleActions = new List<BattleAction>();

		/// <summary>
		/// Keys are looked up after spaces and "Action" are removed but before lowercasing, so a
		/// key must match that exact casing; several keys can map to the same target.
		/// </summary>
		private Dictionary<string, string> actionsChangedPostReleaseDictionary = new Dictionary<string, string>()
		{
			{"AutoTurret", "AreaSentinelAutoTurret"},
			{"EurekaHand", "Eureka"},
			{"LunarAlignmentAllHand", "LunarAlignment"},
			{"InventiveHand", "Inventive"},
			{"MarineOfferingHand", "MarineOffering"},
			{"BrightEnhancementHand", "BrightEnhancement"},
			{"AmplifyHand", "Amplify"},
			{"InsightHand", "Insight"},
			{"PlayerForcefulStream", "ForcefulStream"},
			{"PlayerFrenzy", "Frenzy"},
			{"PlayerHammerheadWill", "HammerheadWill"},
			{"PlayerIndigoSoul", "IndigoSoul"},
			{"PlayerReefSong", "ReefSong"},
			{"EnemyWave", "Wave"},
			{"PlayerApexInstinct", "ApexInstinct"},
			{"PlayerVorpalPlate", "PlayerSelfVorpalPlate"},
			{"PlayerMoonlight", "Moonlight"},
			{"PlayerBoost", "PlayerSelfBoost"},
			{"PlayerProtection", "PlayerSelfProtection"},
			{"CosmicWisdomAllHand", "CosmicWisdom"},
			{"DarkEnlightenment", "GloomyEnlightenment"},
			{"EnemyAnchorJudgement", "AnchorJudgement"},
			{"EnemyMaelstromImpact", "MaelstromImpact"},
			{"EnemySeaRequiem", "SeaRequiem"},
			{"EnemyTwinSmash", "TwinSmash"},
			{"BloodyMoonRayEnemy", "BloodyMoonRay"},
			{"CrescentBeamEnemy", "CrescentBeam"},
			{"NewMoonRayEnemy", "NewMoonRay"},
			{"PlayerAgony", "PlayerSelfAgony"},
			{"Owl-Light", "OwlLight"},
			{"AreaCompanionAutoTurret", "AreaSentinelAutoTurret"},
			{"AreaCompanionBoost", "AreaSentinelBoost"},
			{"AreaCompanionDoom", "AreaSentinelDoom"},
			{"AreaCompanionEmpower", "AreaSentinelEmpower"},
			{"AreaCompanionReshape", "AreaSentinelReshape"},
			{"AreaCompanionTorment", "AreaSentinelTorment"},
			{"AreaCompanionVorpalPlate", "AreaSentinelVorpalPlate"},
			{"CompanionBoost", "SentinelBoost"},
			{"CompanionEmpower", "SentinelEmpower"},
			{"CompanionLinkBoost", "SentinelLinkBoost"},
			{"CompanionLinkEmpower", "SentinelLinkEmpower"},
			{"CompanionLinkRockPlate", "SentinelLinkRockPlate"},
			{"CompanionLinkVorpalPlate", "SentinelLinkVorpalPlate"},
			{"CompanionVorpalPlate", "SentinelVorpalPlate"},
			{"RadiantBombAreaCompanion", "AreaSentinelRadiantBomb"},
			{"RandomCompanionConfuse", "RandomSentinelConfuse"},
			{"RandomCompanionCorrupt", "RandomSentinelCorrupt"},
			{"RandomCompanionDoom", "RandomSentinelDoom"},
			{"RandomCompanionPurify", "RandomSentinelPurify"},
			{"RandomCompanionReshape", "RandomSentinelReshape"},
			{"UnstableScrapping", "EnduringScrapping"},
			{"OverloadedRepair", "EnduringRepair"},
			{"ClamourPact", "ClamorPact"},
		};

		/// <summary>
		/// Example: "Player Frenzy Action" becomes "PlayerFrenzyAction", then "PlayerFrenzy", is
		/// mapped to "Frenzy" and is lowercased to "frenzy", which matches an asset named
		/// "FrenzyAction" or "Frenzy". Replace is case-sensitive and removes every "Action" in the
		/// name, and the first match in list order wins.
		/// </summary>
		public BattleAction GetBattleAction(string battleActionName)
		{
			string searchName = battleActionName.Replace(" ", "").Replace("Action", "");
			if (actionsChangedPostReleaseDictionary.ContainsKey(searchName))
			{
				searchName = actionsChangedPostReleaseDictionary[searchName];
			}
			searchName = searchName.ToLower();

			for (int i = 0; i < battleActions.Count; i++)
			{
				if (searchName == battleActions[i].name.Replace("Action", "").ToLower())
				{
					return battleActions[i];
				}
			}
			// The second pass keeps "Action" and ignores the mapping, so it matches against the
			// full asset name.
			searchName = battleActionName.Replace(" ", "").ToLower();
			for (int i = 0; i < battleActions.Count; i++)
			{
				if (searchName == battleActions[i].name.ToLower())
				{
					return battleActions[i];
				}
			}

		    // The logged search name is the second-pass form, not the mapped one.
		    Debug.Log($"Battle Action: {battleActionName} not found. Searching Name: {searchName}");
			return null;
		}
    }
}
