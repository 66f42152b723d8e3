/*
 * Sizes one map row's horizontal layout by setting its node spacing, top or bottom padding and
 * height from the current area, the row's level index, its node count and the type of its first
 * node. SetSpacingFromNodeCount runs three passes in order: choosing spacing or height, then
 * adjusting the second-to-last level or the first level of area 3, then handling an area 3 boss
 * row. Each later pass overwrites padding or height written by an earlier one.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class DefaultNodeRow : NodeRow
{
    [Header("Components")]
    [SerializeField] protected HorizontalLayoutGroup nodeRow;
    [SerializeField] protected RectTransform rectTransform;

    [Header("Style")]
    [SerializeField] protected int defaultSpacing = 160;
    [SerializeField] protected int twoNodeRowSpacing = 350;
    [SerializeField] protected int fourNodeRowSpacing = 90;
    [SerializeField] private int fourNodeRowSpacingFirstLevelAfterSecondBattle = 10;
    [SerializeField] protected int firstLevelBlessingsNodeRowSpacing = 350;
    [SerializeField] protected int secondLevelNodeRowSpacing = 154;
    [SerializeField] protected int thirdLevelNodeRowSpacing = 165;

    [Header("Shrine")] 
    [SerializeField] private int shrinePaddingTop;
    [SerializeField] private float shrineHeight = 200;

    [Header("Corrupted Orace Before Astrea")] 
    [SerializeField] private int corruptedOracleBeforeAstreaPaddingTop;
    [SerializeField] private float corruptedOracleBeforeAstreaHeight = 200;

    [Header("Astrea")] 
    [SerializeField] private int astreaPaddingTop;
    [SerializeField] private int astreaPaddingTopOneOracleBeforeHer;
    [SerializeField] private float astreaHeightOneOracleBeforeHer;

    [Header("Corrupted Oracle")] 
    [SerializeField] private float corruptedOracleSpacing = 220;
    [SerializeField] private float corruptedOracleOneOracleHeight = 200;

    [Header("Level Zero Character First Battle")]
    [SerializeField] private int levelZeroCharacterFirstBattlePaddingBottom;
    [SerializeField] private float levelZeroCharacterFirstBattleHeight = 500;
    [SerializeField] private Astrea.GameController gameController;

    [Header("First Row on Astrea Level")]
    [SerializeField] private float firstRowAstreaLevelHeight;
    [SerializeField] private int firstRowAstreaLevelPaddingTop;

    /// <summary>
    /// The level must hold at least one node, because First throws on an empty list. For example,
    /// area 0, level 2 with four nodes gets fourNodeRowSpacingFirstLevelAfterSecondBattle, which is
    /// 10 by default.
    /// </summary>
    public virtual void SetSpacingFromNodeCount(int nodeCount, int mapLevelIndex, Astrea.MapHandler mapHandler)
    {
        var firstNodeType = mapHandler.Map.MapLevels[mapLevelIndex].NodeDatas.First().NodeEnum;
        
        // This test comes before the node-type test, so the first level of area 0 takes this
        // branch even when it starts with a corrupted oracle.
        if (mapHandler.CurrentAreaIndex == 0 && mapLevelIndex == 0)
        {
            if  (gameController.IsDemo)
                nodeRow.spacing = firstLevelBlessingsNodeRowSpacing;
            else if (!ReferenceSingleton<Astrea.AssetsReference>.Instance.PlayerRunData.CurrentCharacter.IsStartingStarBlessingAndDiceUnlocked())
            {
                // This branch sets padding and height but not spacing, so the row keeps the layout
                // group's existing spacing.
                nodeRow.padding.bottom = levelZeroCharacterFirstBattlePaddingBottom;
                rectTransform.SetSizeDeltaY(levelZeroCharacterFirstBattleHeight);
            }
            else
                nodeRow.spacing = firstLevelBlessingsNodeRowSpacing;
        }
        else if (firstNodeType == Astrea.NodeEnum.BATTLECORRUPTEDORACLE)
        {
            // A lone oracle only changes the row's height; spacing stays as the layout already had
            // it.
            if (nodeCount == 1)
                rectTransform.SetSizeDeltaY(corruptedOracleOneOracleHeight);
            else
                nodeRow.spacing = corruptedOracleSpacing;
        }
        else if (mapHandler.CurrentAreaIndex == 1 && mapLevelIndex == 0)
            nodeRow.spacing = secondLevelNodeRowSpacing;
        else if (mapHandler.CurrentAreaIndex == 2 && mapLevelIndex == 0)
            nodeRow.spacing = thirdLevelNodeRowSpacing;
        else if (mapHandler.CurrentAreaIndex == 3 && mapLevelIndex == 0)
            nodeRow.spacing = corruptedOracleSpacing;
        else if (nodeCount == 4)
        {
            if (mapHandler.CurrentAreaIndex == 0)
                nodeRow.spacing = fourNodeRowSpacingFirstLevelAfterSecondBattle;
            else
                nodeRow.spacing = fourNodeRowSpacing;
        }
        else
            nodeRow.spacing = nodeCount <= 2 ? twoNodeRowSpacing : defaultSpacing;
        
        // Count - 2 selects the second-to-last map level. Because of the else, a row on that level
        // skips the area 3 first-row adjustment below.
        if (mapLevelIndex == mapHandler.Map.MapLevels.Count - 2)
        {
            if (firstNodeType == Astrea.NodeEnum.BATTLECORRUPTEDORACLE)
            {
                if (nodeCount > 1)
                {
                    nodeRow.padding.top = corruptedOracleBeforeAstreaPaddingTop;
                    rectTransform.SetSizeDeltaY(corruptedOracleBeforeAstreaHeight);
                }
            }
            else if (nodeCount == 1)
            {
                nodeRow.padding.top = shrinePaddingTop;
                rectTransform.SetSizeDeltaY(shrineHeight);
            }
        }
        else if (mapHandler.CurrentAreaIndex == 3 && mapLevelIndex == 0)
        {
            nodeRow.padding.top = firstRowAstreaLevelPaddingTop;
            rectTransform.SetSizeDeltaY(firstRowAstreaLevelHeight);
        }
        
        // This pass runs last, so its top padding replaces any set above. It reads the previous
        // level, which must exist; a boss row at index 0 would index out of range.
        if (mapHandler.CurrentAreaIndex == 3 && firstNodeType == Astrea.NodeEnum.BATTLEBOSS)
        {
            // A single node on the level before the boss selects the separate padding and height;
            // otherwise only the top padding changes.
            if (mapHandler.Map.MapLevels[mapLevelIndex - 1].NodeDatas.Count == 1)
            {
                nodeRow.padding.top = astreaPaddingTopOneOracleBeforeHer;
                rectTransform.SetSizeDeltaY(astreaHeightOneOracleBeforeHer);
            }
            else
                nodeRow.padding.top = astreaPaddingTop;
        }
    }
}
