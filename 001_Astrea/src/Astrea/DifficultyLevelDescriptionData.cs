/*
 * Tooltip data for one difficulty level, built on ButtonDescriptionData. GetLocalizedDescription
 * lists the unlocked amount outside battle, then one line per reached level.
 * GetAfterTintingLocalizedDescription then inserts the level's info title. GetEffects and GetTags
 * expose the level's effects and tags.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DifficultyLevelDescriptionData", menuName = "Data/UIDescriptionData/DifficultyLevelDescriptionData", order = 0)]
    public class DifficultyLevelDescriptionData : ButtonDescriptionData
    {
        //General
        [SerializeField] private DifficultyLevel difficultyLevel;

        protected override string GetLocalizedDescription()
        {
            string text = "";

            if (!GameScenesUtils.IsBattleScene())
            {
                // Outside battle the first line is the unlocked amount, and the title insertion
                // below relies on this line being first.
                text += difficultyLevel.GetUnlockedAmountLocalized(0) + "\n";
            }

            int difficultyLevelUnlockedNumber = difficultyLevel.AnomalyLevel ? ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacterCurrentAnomalyLevel : ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacterCurrentAstreaLevel;
            // Lists levels 1 through the current level inclusive: level 3 gives three lines, and
            // level 0 gives none.
            for (int i = 1; i < difficultyLevelUnlockedNumber + 1; i++)
            {                
                text += $"- {difficultyLevel.GetLocalizedDifficultyLevelDescription(i)}\n";
            }

            return text;
        }

        public override string GetAfterTintingLocalizedDescription(string description)
        {            
            string difficultyLevelTitle = difficultyLevel.GetDifficultyLevelInfoDescription() + "\n";            

            if (!GameScenesUtils.IsBattleScene())
            {
                // Outside battle the title goes just after the first line, below the unlocked
                // amount; if there is no newline, IndexOf returns -1 and the insert point becomes
                // 0.
                description = description.Insert(description.IndexOf('\n') + 1, difficultyLevelTitle); 
            }
            else
            {
                description = description.Insert(0, difficultyLevelTitle);
            }
            
            return description;
        }

        public override Effect[] GetEffects()
        {
            // The every-X-turns effects come first, then the tag effects are appended to the same
            // list.
            List<Effect> effects = difficultyLevel.GetDifficultyLevelEveryXTurnsEffects();
            effects.AddRange(difficultyLevel.GetDifficultyLevelEffectsForTags());

            return effects.ToArray();
        }

        public override Tag[] GetTags()
        {
            List<Tag> tags = difficultyLevel.GetDifficultyLevelTagsForTags();

            return tags.ToArray();
        }
    }
}
