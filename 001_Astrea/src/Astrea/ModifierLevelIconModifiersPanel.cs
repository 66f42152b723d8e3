/*
 * Exposes the zoomable instance and the inherited icon image of a modifier level icon, so a
 * modifier row can highlight it or grey it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea {
    public class ModifierLevelIconModifiersPanel : ModifierLevelIconAndLevelPanelUpperHUD {
        [SerializeField] protected ZoomableInstance zoomableInstance;

        public ZoomableInstance GetZoomableInstance() {
            return zoomableInstance;
        }

        public Image GetIconImage() {
            return iconImage;
        }
    }
}
