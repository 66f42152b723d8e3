/*
 * Base ScriptableObject whose ResetSO does nothing unless a subclass overrides it.
 */
using UnityEngine;

namespace Astrea {
    public class OmensHandler: ScriptableObject 
    {
        public virtual void ResetSO()
        {

        }
    }
}
