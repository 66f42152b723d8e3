/*
 * Shows one patch note's title and body. It aligns the title star one frame later, after the new
 * text has been laid out.
 */
using UnityEngine;
using DG.Tweening;
using NaughtyAttributes;
using TMPro;

namespace Astrea
{
    public class PatchNotesInfo : MonoBehaviour
    {
        [SerializeField, Header("Components")] private PatchNoteTitle patchNoteTitle;
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI contentText;

        public void Initialize(PatchNotesData patchNotesData)
        {
            title.text = patchNotesData.title;
            contentText.text = patchNotesData.contentText;
            // Waiting a frame lets the layout update before the star's position is copied.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                patchNoteTitle.Initialize();
            });
        }
    }
}
