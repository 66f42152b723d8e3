/*
 * Opens the companion preview only when at least one companion is owned.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class CompanionPreviewButton : MonoBehaviour
    {
        [SerializeField] private VoidEvent OnInitializeCompanionPreviewPanel;

        [SerializeField] CurrentCompanions currentCompanions;
        public void CompanionPreviewButtonPressed()
        {
            if (currentCompanions.RuntimeCompanions.Count > 0) OnInitializeCompanionPreviewPanel.Raise();
        }
    }
}
