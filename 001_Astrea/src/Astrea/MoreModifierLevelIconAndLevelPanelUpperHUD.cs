/*
 * Shows the extra-modifiers icon in the upper HUD and raises a VoidEvent when it is clicked.
 * Initialize only activates the object.
 */
using GalreNia.Events;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Astrea.RunModifiers;

namespace Astrea
{
    public class MoreModifierLevelIconAndLevelPanelUpperHUD : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private VoidEvent OnClickMoreModifierLevelIcon;

        public void Initialize(List<RunModifier> runModifiersList)
        {
            gameObject.SetActive(true);
        }

        public void OnClick()
        {
            OnClickMoreModifierLevelIcon.Raise();
        }
    }
}
