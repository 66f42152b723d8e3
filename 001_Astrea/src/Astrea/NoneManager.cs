using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Holds no behaviour; kept as an assignable slot in Platforms for builds without a storefront.
    /// </summary>
    public class NoneManager : MonoBehaviour
    {
    }
}
