/*
 * Localized tag whose name and description keys come from tagID with fixed suffixes. An inspector
 * flag can replace the name key with a custom one, and extra conjugation keys are looked up by
 * index.
 */
using UnityEngine;
using NaughtyAttributes;
using Astrea;
using Rewired;

[CreateAssetMenu(fileName = "Tag", menuName = "Data/Battle/Battle Actions/Tags/Tag", order = 0)]
public class Tag : ScriptableObject
{
	[SerializeField] protected string tagID;
	/// <summary>
	/// With tagID "Burn", the description key is "Burn_T" and the name key below is "Burn_N".
	/// </summary>
	public string TagIDDescription { get { return tagID + "_T"; } }

	[SerializeField] private bool enableCustomActionIDNameForDescription = false;
	[SerializeField, ShowIf("enableCustomActionIDNameForDescription")] private string customActionIDNameForDescription;
	
	protected string tagIDName { get { return tagID + "_N"; } }

	[SerializeField, ShowAssetPreview(64, 64)] private Sprite tagSprite = null;
	public Sprite TagSprite { get { return tagSprite; } }
	[SerializeField] private string[] tagDifferentConjugationID = null;
	public string[] TagDifferentConjugationID { get { return tagDifferentConjugationID; } }
	[SerializeField] private bool dontTintDescription = false;
	public bool DontTintDescription { get { return dontTintDescription; } }
	protected LocalizationManager localizationManager => ReferenceSingleton<LocalizationManager>.Instance;

	public virtual string GetTagName()
	{
		string newTagIDName = "";

		// A custom key is passed to localization as typed, with no suffix added.
		if (enableCustomActionIDNameForDescription)
		{
			newTagIDName = customActionIDNameForDescription;
		}
		else
		{
			newTagIDName = tagIDName;
		}
		return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(newTagIDName);
	}

	public virtual string GetTagDescription()
	{
		return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(TagIDDescription);
	}
	/// <summary>
	/// The index must lie within tagDifferentConjugationID, or the array access throws.
	/// </summary>
	public string GetTagDifferentConjugation(int index)
	{
		return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(tagDifferentConjugationID[index]);
	}
}
