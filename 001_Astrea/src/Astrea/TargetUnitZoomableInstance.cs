/*
 * A zoomable unit target that also fades a name tooltip on hover. It can optionally forward hover
 * events to a corrupted-animal corruption display.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class TargetUnitZoomableInstance : ZoomableInstance
    {
        [Header("Components")] 
        [SerializeField] private TooltipNameInstance tooltipNameInstance;
        [SerializeField] private UnitEffectsJoystickInput unitEffectsJoystickInput;
        [SerializeField] private bool enableCorruptedAnimalOverCorruption;
        [SerializeField, ShowIf(nameof(enableCorruptedAnimalOverCorruption))] private CorruptedAnimalOverCorruption corruptedAnimalOverCorruption;

        public bool UnitHasDetail => unitEffectsJoystickInput.UnitHasDetail;

        public override void OnMouseOver()
        {
            tooltipNameInstance.Fade(true);

            if (enableCorruptedAnimalOverCorruption)
            {
                // During the first battle tutorial this return also skips the base hover handling,
                // so only the tooltip fades. The same holds in OnMouseExit.
                if (InputManager.Instance.IsOnBattleTutorialOne)
                    return;

                corruptedAnimalOverCorruption.OnMouseOver();
            }

            base.OnMouseOver();
        }

        public override void OnMouseExit()
        {
            tooltipNameInstance.Fade(false);

            if (enableCorruptedAnimalOverCorruption)
            {
                if (InputManager.Instance.IsOnBattleTutorialOne)
                    return;

                corruptedAnimalOverCorruption.OnMouseExit();
            }

            base.OnMouseExit();
        }

        public void EnableInput() => unitEffectsJoystickInput.EnableInput();

        public void DisableInput() => unitEffectsJoystickInput.DisableInput();
    }
}
