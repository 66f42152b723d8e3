/*
 * Asset slot holding one GameObject, filled by AssignGameObject or by Set, and emptied by Clear.
 */
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/GameObject Reference")]
    public class GameObjectReference : ScriptableObject
    {
        public void Set(GameObject v)
        {
            value = v;
        }
        public void Clear(){
            value=null;
        }
        
        public GameObject value;
    }
}
