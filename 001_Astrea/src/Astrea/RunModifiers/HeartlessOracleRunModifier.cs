/*
 * Menu-creatable heart modification modifier with no behaviour of its own; it registers through
 * the inherited Initialize.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "HeartlessOracleRunModifier", menuName = "Data/RunModifiers/HeartlessOracleRunModifier", order = 0)]
    public class HeartlessOracleRunModifier : HeartModificationRunModifier
    {
    }
}
