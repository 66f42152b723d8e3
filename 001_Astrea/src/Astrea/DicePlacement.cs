/*
 * Drives a dice slot's placeholder visuals: a question mark, a placement image and, when enabled,
 * a highlight that reuses SpriteControl's hover handlers. ToggleBoth sets all three to one value.
 */
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

namespace Astrea
{
    public class DicePlacement : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] Image dicePlacementImage;
        [SerializeField] GameObject questionMark;

        [SerializeField] bool enableSpriteControl;
        [SerializeField, ShowIf("enableSpriteControl")] private SpriteControl spriteControl;

        public void ToggleQuestionMark(bool toggle)
        {
            questionMark.SetActive(toggle);
        }

        public void ToggleDicePlacementImage(bool toggle)
        {
            dicePlacementImage.enabled = toggle;
        }

        public void ToggleTargetHighligth(bool toggle)
        {
            // Without sprite control the highlight request is ignored, so ToggleBoth still works
            // for plain slots.
            if (!enableSpriteControl)
            {
                return;
            }

            if (toggle)
            {
                spriteControl.OnMouseOver();
            }
            else
            {
                spriteControl.OnMouseExit();
            }            
        }

        public void ToggleBoth(bool toggle)
        {
            ToggleQuestionMark(toggle);
            ToggleDicePlacementImage(toggle);
            ToggleTargetHighligth(toggle);
        }

        public void OnStartChooseSelfTargetState()
        {
            // Reads spriteControl regardless of enableSpriteControl, so that reference must be
            // set. Nothing changes when another object owns the current action.
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.ActionOwner == spriteControl.gameObject)
            {
                ToggleDicePlacementImage(true);
                ToggleQuestionMark(false);
            }

        }

    }
}
