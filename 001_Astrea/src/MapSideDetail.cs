using UnityEngine;
using UnityEngine.UI;

public class MapSideDetail : MonoBehaviour
{
    [SerializeField]
    private Transform detailsContainer; // container for all the details to be set to the sidebar
    [SerializeField]
    private LayoutElement maskContainer;

    //scale the detail container for it to be rendered properly with the layout
    public void SetHeight(float height)
    {
        //set the parent to no longer have layout
        detailsContainer.SetParent(transform);
        maskContainer.minHeight = height;

        //put it back in
        detailsContainer.SetParent(maskContainer.gameObject.transform);
    }
}
