/*
 * One rarity tier: its companion tiers and its percentage weight.
 */
using System;
using UnityEngine;

namespace Astrea
{
    [Serializable] public class CompanionRarityTier
    {
        public CompanionTier[] CompanionTiers;
        public int AppearancePercentage;
    }
}
