/*
 * An enemy effect asset that adds no behaviour beyond its Effect base class.
 */
using Astrea.RunModifiers;
using UnityEngine;

namespace Astrea
{
  [CreateAssetMenu(fileName = "CollapsedSunEffect", menuName = "Data/Battle/Effects/Enemy/CollapsedSun Effect")]
  public class CollapsedSunEffect : Effect
  {
  }
}
