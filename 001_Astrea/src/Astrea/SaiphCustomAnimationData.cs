/*
 * Adds no overrides, so every hook keeps the base class's neutral defaults.
 */
namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "SaiphCustomAnimationData", menuName = "Data/Animation/SaiphCustomAnimationData")]
    public class SaiphCustomAnimationData : CustomAnimationData
    {
    }
}
