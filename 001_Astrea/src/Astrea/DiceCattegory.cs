/*
 * Defines an empty asset type with no fields, creatable from the Dice System asset menu.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiceCattegory", menuName = "Data/Battle/Dice System/DiceCattegory")]
    public class DiceCattegory : ScriptableObject
    {
    }
}
