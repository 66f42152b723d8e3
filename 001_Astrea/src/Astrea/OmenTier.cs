using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Per-tier settings: boss or event flags and the glow color.
    /// </summary>
    [CreateAssetMenu(fileName = "OmenTier", menuName = "Data/Battle/Omens System/Omen Tier")]
    /// <summary>
    /// Represent an omenTier quality name and color, and multipliers that affect all omenTier items related to this omenTier
    /// </summary>
    public class OmenTier : ScriptableObject
    {
		[SerializeField] private bool boss = false;
		public bool Boss { get { return boss; } }

		[SerializeField] private bool eventTier = false;
		public bool EventTier { get { return eventTier; } }

		/// <summary>
		/// Localization key shared by every tier; it is not set per asset.
		/// </summary>
		private const string eventBlessingNameID = "EventBlessingName";
		public string EventBlessingNameID { get { return eventBlessingNameID; } }

        [SerializeField] private Color omenGlowColor;
        public Color OmenGlowColor { get { return omenGlowColor; } }
    }
}
