/*
 * An empty UI behaviour that requires an Image and a RectTransform on its GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image), typeof(RectTransform))]
public class RaycastPaddingHelper : UIBehaviour
{
    
}
