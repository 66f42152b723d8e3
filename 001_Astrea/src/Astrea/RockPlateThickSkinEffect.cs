/*
 * Adds nothing to Effect beyond its own asset type and menu entry.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RockPlateThickSkinEffect", menuName = "Data/Battle/Effects/RockPlateThickSkin Effect")]
    public class RockPlateThickSkinEffect : Effect
    {

    }
}
