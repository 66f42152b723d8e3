/*
 * Map location asset that stands for a set of other locations and resolves, through PickRandom, to
 * one of them.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RandomLocation", menuName = "Data/Map/Random Location")]
    public class RandomLocation : Location
    {
        [SerializeField, Header("Locations")] Location[] locations;
        public Location[] Locations => locations;

        public Location GetLocation()
        {
            return locations.PickRandom();
        }
        /// <summary>
        /// Picks separately from GetLocation, so the two calls may resolve to different locations.
        /// </summary>
        public override NodeData GetNodeData()
        {
            return locations.PickRandom().GetNodeData();
        }
        
    }
}
