using System;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The bonus starting effects a companion reward may add, one entry per reward level (0 to
    /// 4); an empty entry adds none.
    /// </summary>
    [CreateAssetMenu(fileName = "CompanionRewardStartingEffect", menuName = "Data/Rewards/CompanionRewardStartingEffect", order = 0)]
    public class CompanionRewardStartingEffect : ScriptableObject
    {
        [Serializable]
        public class LevelStartingEffects
        {
            public StartingEffect[] StartingEffects = new StartingEffect[0];
        }

        [SerializeField] private LevelStartingEffects[] companionRewardStartingEffects = new LevelStartingEffects[0];

        public LevelStartingEffects[] CompanionRewardStartingEffects => companionRewardStartingEffects;
    }
}
