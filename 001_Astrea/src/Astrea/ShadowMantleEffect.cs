/*
 * Adds nothing to Effect beyond its own asset type and menu entry.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShadowMantleEffect", menuName = "Data/Battle/Effects/ShadowMantle Effect")]
    public class ShadowMantleEffect : Effect
    {
        
    }
}
