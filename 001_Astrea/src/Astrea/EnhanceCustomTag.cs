/*
 * Tag whose description is the localized TagIDDescription text formatted with one string: the
 * enhance action's tag value for playFeedback, followed by its research modifier text.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenu(fileName = "EnhanceCustomTag", menuName = "Data/Battle/Battle Actions/EnhanceCustomTag", order = 0)]
	public class EnhanceCustomTag : Tag
	{
		[SerializeField] private BattleActions.EnhanceAction enhanceAction;
		[SerializeField] private bool playFeedback;

		public override string GetTagDescription()
		{
			// Only one argument is supplied, so the template may reference only {0}; a higher
			// index makes string.Format throw.
			return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(TagIDDescription), (enhanceAction.FinalValueForTag(playFeedback) + enhanceAction.GetResearchModifierText() + ""));
		}
	}
}
