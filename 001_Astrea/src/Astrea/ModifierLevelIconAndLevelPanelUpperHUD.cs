/*
 * Displays one run modifier's icon in the upper HUD, keeps the modifier for GetRunModifier, and
 * passes it to the RunModifierZoomableInstance found in its children.
 */
using Astrea.RunModifiers;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class ModifierLevelIconAndLevelPanelUpperHUD : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] protected Image iconImage;

        private RunModifier runModifier;

        public void Initialize(RunModifier runModifier)
        {
            this.runModifier = runModifier;
            iconImage.sprite = runModifier.RunModifierIcon;
            // The object is activated before the child lookup, because GetComponentInChildren
            // skips inactive objects by default.
            gameObject.SetActive(true);
            GetComponentInChildren<RunModifierZoomableInstance>().Initialize(runModifier);
        }

        public RunModifier GetRunModifier()
        {
            return runModifier;
        }
    }
}
