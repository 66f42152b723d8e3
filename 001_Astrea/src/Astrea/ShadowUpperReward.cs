/*
 * Shadow overlay for reward screens. It fades out when the map is toggled on or entered and fades
 * back in when the map is toggled off. Hide and Show only drive the inherited fadeCanvasGroup.
 */
using UnityEngine;

namespace Astrea
{
    public class ShadowUpperReward : ShadowUpper
    {
        // ----- ----- ----- ----- Methods ----- ----- ----- -----

        #region Methods - - Operational

        public void Hide()
        {
            fadeCanvasGroup.Fade(toggle: false);
        }

        public void Show()
        {
            fadeCanvasGroup.Fade(toggle: true);
        }

        public override void OnToggleMap(bool value)
        {
            if (value)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        public override void OnGoToMap()
        {
            Hide();
        }

        #endregion
    }
}
