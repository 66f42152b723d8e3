/*
 * Unity component with one inspector-assigned GameObject list and no behavior of its own.
 */
using System.Collections.Generic;
using AstreaDebugSystem;
using UnityEngine;

namespace Astrea
{
    public class AndroidManager : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> menusDebug;
    }
}
