/*
 * Asset holding a serializable list of strings, which is emptied when the run resets to its start
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RepeatedEventsList", menuName = "Data/Map/RepeatedEventsList")]
    public class RepeatedEventsList : ScriptableObject
    {
        public Data data;

        public void OnResetToStartRunState()
        {
            data.value.Clear();
        }
        
        /// <summary>
        /// Serializable wrapper, so Unity stores the list inside the asset.
        /// </summary>
        [System.Serializable] public class Data
        {
            public List<string> value = new List<string>();
        }
    }
}
