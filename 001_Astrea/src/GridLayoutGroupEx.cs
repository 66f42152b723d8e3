using UnityEngine.UI;

/// <summary>
/// The grid layout of the statistics panels; its column count is set from code.
/// </summary>
public class GridLayoutGroupEx : GridLayoutGroup
{
}
