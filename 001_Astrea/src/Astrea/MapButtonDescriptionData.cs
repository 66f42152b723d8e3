/*
 * A button description asset whose button counts as clickable only while the game is not in the
 * map state, the same check MapButton makes before it handles a click.
 */
using UnityEngine;
using GalreNia.Events;


namespace Astrea
{
    [CreateAssetMenu(fileName = "MapButtonDescriptionData", menuName = "Data/UIDescriptionData/MapButtonDescriptionData", order = 0)]
    public class MapButtonDescriptionData : ButtonDescriptionData
    {
        public override bool IsButtonClickable()
        {
            return ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.MapState;
        }
    }
}
