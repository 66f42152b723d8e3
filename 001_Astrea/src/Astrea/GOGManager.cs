/*
 * Empty component with no fields or methods, referenced by a Platforms field.
 */
using UnityEngine;

namespace Astrea
{
    public class GOGManager : MonoBehaviour
    {
    }
}
