/*
 * Passes clicks and hover events from a target object to its SpriteControl, which carries out the
 * visual reaction. It also exposes the target's enum value and, when it is enabled, fades a
 * tooltip name.
 */
using FMODUnity;
using UnityEngine;

namespace Astrea
{
    public class TargetInstance : MonoBehaviour
    {
        [Header("Target")]
        [SerializeField] private TargetEnum targetEnum;
        public TargetEnum TargetEnum => targetEnum;


        [Header("Components")]
        [SerializeField] private SpriteControl spriteControl;
        [SerializeField] private bool enableTooltipName;
        [SerializeField, NaughtyAttributes.ShowIf("enableTooltipName")] private TooltipNameInstance tooltipNameInstance;

        public void OnClick()
        {
            spriteControl.OnClick();
        }

        public void OnMouseOver()
        {
            spriteControl.OnMouseOver();
        }

        public void OnMouseExit()
        {
            spriteControl.OnMouseExit();
        }

        /// <summary>
        /// Only reaches the tooltip when enableTooltipName is set, since the tooltip field is
        /// assigned in the inspector only then.
        /// </summary>
        public void FadeTooltipName(bool value, bool withDelay)
        {
            if (enableTooltipName)
                tooltipNameInstance.Fade(value, withDelay);
        }
    }
}
