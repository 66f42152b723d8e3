/*
 * Button description asset for the draw pool. Its text is filled in each time it is read, from
 * current game state.
 */
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DrawPoolDescriptionData", menuName = "Data/UIDescriptionData/DrawPoolDescriptionData", order = 0)]
    public class DrawPoolDescriptionData : ButtonDescriptionData
    {
        /// <summary>
        /// The localized format receives three positional arguments: the draw amount with
        /// modifiers, then the hand limit, then the click input string.
        /// </summary>
        public override string ButtonDescription => Smart.Format(GetLocalizedDescription(), ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDrawDicesAmountWithModifiersForDescription()
                                                                                    , ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.HandLimit
                                                                                     , GetLocalizedClickInputString());
    }
}
