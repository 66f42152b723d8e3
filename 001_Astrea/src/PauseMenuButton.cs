/*
 * Gives a menu button a hover look by switching the label font and showing or hiding a set of
 * images. Pointer enter shows the images and applies the hover font. Pointer exit hides them and
 * restores the default font.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PauseMenuButton : MonoBehaviour
{
    [Header("Components"), SerializeField] private TMP_Text buttonText;

    [Header("Style"), SerializeField] private TMP_FontAsset fontDefault;
    [SerializeField] private TMP_FontAsset fontHover;

    [SerializeField] private List<Image> imagesToToggle = new List<Image>();
    
    [SerializeField] private UnityEvent onClick;


    public void OnClick()
    {
        // Resets the hover look before the click callback runs, so the button does not stay
        // highlighted if no pointer-exit arrives afterwards.
        OnPointerExit();
        
        onClick?.Invoke();
    }

    
    public void OnPointerEnter()
    {
        ToggleImages(true);
        buttonText.font = fontHover;
    }
    
    public void OnPointerExit()
    {
        ToggleImages(false);
        buttonText.font = fontDefault;
    }

    
    private void ToggleImages(bool enabled)
    {
        for (int i = 0; i < imagesToToggle.Count; i++)
        {
            imagesToToggle[i].enabled = enabled;
        }
    }
}
