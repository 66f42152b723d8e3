/*
 * Holds the blessings the player carries in the current run as RuntimeOmenData entries, along with
 * the live OmenInstance objects. A run reset clears the list and refills it with either the
 * character's default blessings or a saved mod blessing set, and default blessings are also marked
 * discovered. The remaining methods are read-only queries by reference, by asset name or by tier.
 */
using System.Collections.Generic;
using Astrea;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerCurrentOmens", menuName = "Data/Battle/Omens System/Player Current Omens")]
public class PlayerCurrentOmens : ScriptableObject
{
	// Each index does not change Index to correctly sift through blessings
	[Header("Runtime Omens")]
    [HorizontalLine(2f, EColor.Black)]
	[SerializeField] private List<RuntimeOmenData> runtimeOmens = new List<RuntimeOmenData>();
	[System.NonSerialized] public List<OmenInstance> ActiveOmens = new List<OmenInstance>();
	private Character currentCharacter { get { return ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter; } }
	public List<OmenData> DefaultOmens { get { return currentCharacter.CharacterOmens.DefaultOmens; } }
	public List<RuntimeOmenData> RuntimeOmens { get { return runtimeOmens; }}

	[Header("Discovered System")]
	[SerializeField] private OmensListsList omensListsList = null;

	[Header("Statistics")]
	[SerializeField] private OmenTier starBlessingTier = null;
    [SerializeField] private OmenTier blackHoleBlessingTier = null;

	[Header("Save System")]
	[SerializeField] private SaveSystem saveSystem = null;

	public void OnResetToStartRunState()
	{
		runtimeOmens.Clear();

		ResetBlessingsToStartRunState();
	}
	/// <summary>
	/// Uses the defaults when no mod set is saved for the character or the run is daily. Otherwise
	/// it loads the saved set by published id and then by set id, and falls back to the defaults if
	/// either lookup fails. Only the default paths mark blessings as discovered.
	/// </summary>
	private void ResetBlessingsToStartRunState()
	{
		if (!saveSystem.HasModBlessingsSetBattleSaveKey(currentCharacter.CharacterName) || ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun)
		{
			SetOmens(DefaultOmens);
			
			omensListsList.BlessingsDiscovered(DefaultOmens);
		}
		else
		{
			SaveSystem.ModBlessingsSetSave modBlessingsSetInfo = saveSystem.LoadModBlessingsSetBattle(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
			CharacterOmens.ModBlessingsSetInfo customOmensInfo = currentCharacter.CharacterOmens.CustomOmenList.Find(a => a.PublishedId == modBlessingsSetInfo.PublishedId);

			if (customOmensInfo == null)
			{
				SetOmens(DefaultOmens);
				
				omensListsList.BlessingsDiscovered(DefaultOmens);
				return;
			}

			CharacterOmens.BlessingsSetInfo omensSet = customOmensInfo.BlessingsSetInfosList.Find(a => a.SetId == modBlessingsSetInfo.SetId);
			if (omensSet == null)
			{
				SetOmens(DefaultOmens);
				
				omensListsList.BlessingsDiscovered(DefaultOmens);
				return;
			}

			SetOmens(omensSet.Omens);
		}
	}
	/// <summary>
	/// Appends to runtimeOmens without clearing it, so callers clear first, as
	/// OnResetToStartRunState does. Null entries are skipped, and each added entry starts with a
	/// counter of 0.
	/// </summary>
	private void SetOmens(List<OmenData> omenList)
	{
		List<OmenData> omenDatas = omenList.Duplicate();
		
		for (int i = 0; i < omenDatas.Count; i++)
		{
			if (omenDatas[i] == null)
				continue;

			runtimeOmens.Add(new RuntimeOmenData(omenDatas[i], 0));
		}
	}

	public List<OmenData> GetOmenDataList()
	{
		List<OmenData> omenDatas = new List<OmenData>();

		for (int i = 0; i < runtimeOmens.Count; i++)
		{
			omenDatas.Add(runtimeOmens[i].OmenData);
		}

		return omenDatas;
	}

	public bool PlayerHasBlessing(OmenData omenData)
	{
		for (int i = 0; i < runtimeOmens.Count; i++)
		{
			if (runtimeOmens[i].OmenData == omenData)
			{
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// Compares against the asset name, not an ID. Every entry must have an OmenData, or reading
	/// name throws.
	/// </summary>
	public bool PlayerHasBlessing(string omenDataName)
	{
		for (int i = 0; i < runtimeOmens.Count; i++)
		{
			if (runtimeOmens[i].OmenData.name == omenDataName)
			{
                return true;
			}
		}

		return false;
	}
    public bool PlayerHasAnyOfThisBlessings(List<OmenData> omenDatas)
    {
		for (int i = 0; i < runtimeOmens.Count; i++)
		{
			for (int j = 0; j < omenDatas.Count; j++)
			{
				if (runtimeOmens[i].OmenData == omenDatas[j])
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Counts matching pairs across both lists and compares the count with omenDatas.Count. An
	/// empty argument list returns true, because zero matches equals zero.
	/// </summary>
	public bool PlayerHasAllOfTheseBlessings(List<OmenData> omenDatas)
	{
        int totalBlessingsToCheck = omenDatas.Count;
        int blessingsFound = 0;

		for (int i = 0; i < runtimeOmens.Count; i++)
		{
			for (int j = 0; j < omenDatas.Count; j++)
			{
				if (runtimeOmens[i].OmenData == omenDatas[j])
				{
                    blessingsFound++;
				}
			}
		}

        if (blessingsFound == totalBlessingsToCheck)
        {
            return true;
        }

		return false;
	}

    /// <summary> Return OmenInstance based on OmenData </summary>
	public OmenInstance GetOmenInstance(OmenData omenData)
	{
		for (int i = 0; i < ActiveOmens.Count; i++)
		{
			if (ActiveOmens[i].OmenData == omenData)
			{
				return ActiveOmens[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the position in runtimeOmens of the first match, or -1 when the player lacks the
	/// blessing.
	/// </summary>
	public int GetRuntimeOmenIndex(OmenData omenData)
	{
		for (int i = 0; i < runtimeOmens.Count; i++)
		{
			if (runtimeOmens[i].OmenData == omenData)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Counts held blessings by tier reference against the configured star tier; black holes below
	/// are counted the same way.
	/// </summary>
	public int GetStarBlessingsAmount()
	{
		int starBlessingsAmount = 0;
		for (int i = 0; i < runtimeOmens.Count; i++)
		{
			if (runtimeOmens[i].OmenData.OmenTier == starBlessingTier)
			{
				starBlessingsAmount++;
			}
		}

		return starBlessingsAmount;
	}
    public int GetBlackHoleBlessingsAmount()
    {
		int blackHoleBlessingsAmount = 0;
		for (int i = 0; i < runtimeOmens.Count; i++)
		{
			if (runtimeOmens[i].OmenData.OmenTier == blackHoleBlessingTier)
			{
                blackHoleBlessingsAmount++;
			}
		}

		return blackHoleBlessingsAmount;
	}
}
