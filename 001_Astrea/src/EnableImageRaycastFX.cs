/*
 * Makes an Image a raycast target on Play and removes it on PlayReverse, invoking OnComplete
 * immediately.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "EnableImageRaycastFX", menuName = "Motion FX/EnableImageRaycastFX")]
public class EnableImageRaycastFX : BaseImageFX
{
    public override IEnumerator Play(Image image, UnityEvent OnComplete)
    {
        image.raycastTarget = true;
        OnComplete?.Invoke();

        yield return null;
    }

    public override IEnumerator PlayReverse(Image image, UnityEvent OnComplete)
    {
        // Reverse turns raycasting off, so the image stops receiving pointer hits.
        image.raycastTarget = false;
        OnComplete?.Invoke();
        
        yield return null;
    }
}
