/*
 * Reuses the discard-with-action description and replaces only its first line with the
 * ShardsExtractor_D2 text, which is still formatted with a discard count of 1.
 */
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "ShardsExtractorActionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/ShardsExtractorActionCustomDescription", order = 0)]
	public class ShardsExtractorActionCustomDescription : DiscardDieWithActionCustomDescription
    {
		public override string GetDiscardDieFromHandDescription() { return localizationManager.GetLocalizedString("ShardsExtractor_D2"); }
	}
}
