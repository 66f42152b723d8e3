/*
 * Places the children of a RectTransform in a grid as a Unity UI LayoutGroup, all inside
 * CalculateLayoutInputVertical. That pass derives rows and columns from fitType and the child
 * count. When fitting, it stretches cellSize to the available area. It then positions and sizes
 * each child by row and column, applying optional nudges and a childAlignment offset. rows,
 * columns and cellSize are overwritten by this pass depending on fitType, and fitX and fitY are
 * reset on every pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlexibleGridLayout : LayoutGroup
{
    /// <summary>
    /// Uniform derives both counts. Width keeps the square-root column count and derives rows.
    /// Height keeps the square-root row count and derives columns. The Fixed types keep the
    /// Inspector counts they do not compute.
    /// </summary>
    public enum FitType
    {
        Uniform,
        Width,
        Height,
        FixedRows,
        FixedColumns,
        FixedBoth
    }

    /// <summary>
    /// Horizontal fills one row of columns before the next. Vertical uses rows as the run length
    /// and swaps which rect dimension feeds cell width and height.
    /// </summary>
    public enum Alignment { Horizontal, Vertical }

    public Alignment alignment;

    [Space]
    public FitType fitType;

    /// <summary>
    /// Min(1) only limits Inspector edits; Uniform, Width and Height overwrite these values on
    /// every pass.
    /// </summary>
    [Min(1)]
    public int columns;
    [Min(1)]
    public int rows;

    [Space]
    [Min(0)]
    public Vector2 spacing;
    public Vector2 cellSize;

    public bool fitX;
    public bool fitY;

    public bool NudgeAllItems = false;
    public bool NudgeLastItemsOver = false;

    public override void CalculateLayoutInputVertical()
    {
        base.CalculateLayoutInputHorizontal();

        fitX = fitY = false;
        switch (fitType)
        {
            case FitType.Uniform:
                fitX = fitY = true;
                // For 5 children, sqrt is about 2.24, so rows and columns both start at 3. Then
                // rows become ceil(5/3)=2 and columns ceil(5/2)=3, giving a 2x3 grid.
                float sqrRt = Mathf.Sqrt(transform.childCount);
                rows = Mathf.CeilToInt(sqrRt);
                columns = Mathf.CeilToInt(sqrRt);
                rows = Mathf.CeilToInt((float)transform.childCount / (float)columns);
                columns = Mathf.CeilToInt((float)transform.childCount / (float)rows);
                break;
            case FitType.Width:
                fitX = fitY = true;
                sqrRt = Mathf.Sqrt(transform.childCount);
                rows = Mathf.CeilToInt(sqrRt);
                columns = Mathf.CeilToInt(sqrRt);
                rows = Mathf.CeilToInt((float)transform.childCount / (float)columns);
                break;
            case FitType.Height:
                fitX = fitY = true;
                sqrRt = Mathf.Sqrt(transform.childCount);
                rows = Mathf.CeilToInt(sqrRt);
                columns = Mathf.CeilToInt(sqrRt);
                columns = Mathf.CeilToInt((float)transform.childCount / (float)rows);
                break;
            case FitType.FixedRows:
                fitX = fitY = false;
                columns = Mathf.CeilToInt((float)transform.childCount / (float)rows);
                break;
            case FitType.FixedColumns:
                fitX = fitY = false;
                rows = Mathf.CeilToInt((float)transform.childCount / (float)columns);
                break;
            case FitType.FixedBoth:
                fitX = fitY = false;
                break;
        }

        float parentWidth = 0;
        float parentHeight = 0;

        switch (alignment)
        {
            case Alignment.Horizontal:
                // This equals (width - spacing.x*(columns-1) - padding.left -
                // padding.right)/columns. For example, a width of 400, 3 columns, spacing 10 and
                // padding 5/5 gives (400-20-10)/3 ≈ 123.3.
                parentWidth = rectTransform.rect.width / columns - (spacing.x / columns) * (columns - 1) - ((float)padding.left / (float)columns) - ((float)padding.right / (float)columns);
                parentHeight = rectTransform.rect.height / rows - (spacing.y / rows) * (rows - 1) - ((float)padding.top / (float)rows) - ((float)padding.bottom / (float)rows);
                break;
            case Alignment.Vertical:
            default:
                // The width-derived value goes to cellSize.y and the height-derived value to
                // cellSize.x.
                parentHeight = rectTransform.rect.width / columns - (spacing.x / columns) * (columns - 1) - ((float)padding.left / (float)columns) - ((float)padding.right / (float)columns);
                parentWidth = rectTransform.rect.height / rows - (spacing.y / rows) * (rows - 1) - ((float)padding.top / (float)rows) - ((float)padding.bottom / (float)rows);
                break;
        }

        // A computed size of zero or less, such as before the rect has a size, keeps the previous
        // cellSize.
        cellSize.x = fitX ? parentWidth <= 0 ? cellSize.x : parentWidth : cellSize.x;
        cellSize.y = fitY ? parentHeight <= 0 ? cellSize.y : parentHeight : cellSize.y;

        int colCount = 0;

        int rowCount = 0;

        // Counts above came from transform.childCount, which also includes children that
        // rectChildren leaves out, such as inactive ones.
        for (int i = 0; i < rectChildren.Count; i++)
        {
            RectTransform item = rectChildren[i];

            float xPos;
            float yPos;

            float xPosAdjustment = 0;

            switch (alignment)
            {
                case Alignment.Horizontal:
                    rowCount = i / columns;
                    colCount = i % columns;

                    // Only items in row index count/columns shift right. With 7 children and 3
                    // columns, that is row 2, so only item 6 moves. With 6 children, no item
                    // reaches row 2.
                    if (NudgeLastItemsOver && rowCount == rectChildren.Count / columns)
                    {
                        xPosAdjustment = (cellSize.x + padding.left) / 2f;
                    }

                    if (NudgeAllItems)
                    {
                        // This replaces the last-row nudge and grows with the row, staggering the
                        // grid: row 0 shifts by padding.left/2 and row 1 by
                        // (cellSize.x+padding.left)/2.
                        xPosAdjustment = (cellSize.x * rowCount + padding.left) / 2f;
                    }

                    break;
                case Alignment.Vertical:
                default:
                    rowCount = i / rows;
                    colCount = i % rows;

                    if (NudgeLastItemsOver && rowCount == rectChildren.Count / rows)
                    {
                        xPosAdjustment = (cellSize.x + padding.left) / 2f;
                    }

                    if (NudgeAllItems)
                    {
                        xPosAdjustment = (cellSize.x * rowCount + padding.left) / 2f;
                    }

                    break;
            }

            // Offsets are measured from the top-left, x rightward and y downward, as
            // SetChildAlongAxis uses for axis 1.
            xPos = (cellSize.x * colCount) + (spacing.x * colCount) + padding.left + xPosAdjustment;
            yPos = (cellSize.y * rowCount) + (spacing.y * rowCount) + padding.top;

            // UpperLeft and any unlisted anchor keep the top-left position. Right variants mirror
            // x, Lower variants mirror y, and Center or Middle variants add half of the leftover
            // sizeDelta space.
            switch (childAlignment)
            {
                case TextAnchor.UpperCenter:
                    xPos += ((gameObject.GetComponent<RectTransform>().sizeDelta.x + (spacing.x + padding.left + padding.left) - (columns * (cellSize.x + spacing.x + padding.left))) * 0.5f);
                    break;
                case TextAnchor.UpperRight:
                    // For example, with sizeDelta.x 400 and cell width 100, column 0 at x 0 moves
                    // to 300, against the right edge.
                    xPos = -xPos + gameObject.GetComponent<RectTransform>().sizeDelta.x - cellSize.x;
                    break;
                case TextAnchor.MiddleLeft:
                    yPos += ((gameObject.GetComponent<RectTransform>().sizeDelta.y + (spacing.y + padding.top + padding.top) - (rows * (cellSize.y + spacing.y + padding.top))) * 0.5f);
                    break;
                case TextAnchor.MiddleCenter:
                    xPos += ((gameObject.GetComponent<RectTransform>().sizeDelta.x + (spacing.x + padding.left + padding.left) - (columns * (cellSize.x + spacing.x + padding.left))) * 0.5f);
                    yPos += ((gameObject.GetComponent<RectTransform>().sizeDelta.y + (spacing.y + padding.top + padding.top) - (rows * (cellSize.y + spacing.y + padding.top))) * 0.5f);
                    break;
                case TextAnchor.MiddleRight:
                    xPos = -xPos + gameObject.GetComponent<RectTransform>().sizeDelta.x - cellSize.x;
                    yPos += ((gameObject.GetComponent<RectTransform>().sizeDelta.y + (spacing.y + padding.top + padding.top) - (rows * (cellSize.y + spacing.y + padding.top))) * 0.5f);
                    break;
                case TextAnchor.LowerLeft:
                    yPos = -yPos + gameObject.GetComponent<RectTransform>().sizeDelta.y - cellSize.y;
                    break;
                case TextAnchor.LowerCenter:
                    xPos += ((gameObject.GetComponent<RectTransform>().sizeDelta.x + (spacing.x + padding.left + padding.left) - (columns * (cellSize.x + spacing.x + padding.left))) * 0.5f);
                    yPos = -yPos + gameObject.GetComponent<RectTransform>().sizeDelta.y - cellSize.y;
                    break;
                case TextAnchor.LowerRight:
                    xPos = -xPos + gameObject.GetComponent<RectTransform>().sizeDelta.x - cellSize.x;
                    yPos = -yPos + gameObject.GetComponent<RectTransform>().sizeDelta.y - cellSize.y;
                    break;
            }

            // Axis 0 is horizontal and axis 1 vertical; each call sets both the child's offset and
            // its size.
            SetChildAlongAxis(item, 0, xPos, cellSize.x);
            SetChildAlongAxis(item, 1, yPos, cellSize.y);
        }
    }

    /// <summary>
    /// Children are already placed during CalculateLayoutInputVertical, so these layout passes add
    /// nothing.
    /// </summary>
    public override void SetLayoutHorizontal()
    {

    }

    public override void SetLayoutVertical()
    {

    }
}
