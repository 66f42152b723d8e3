/*
 * Event asset, creatable from the asset menu, whose raised payload is a Color.
 */
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(
        fileName = "New Color Event",
        menuName = "Game Events/Color Event")]
    public class ColorEvent : GameEvent<Color>
    {

    }
    
}
