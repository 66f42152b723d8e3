/*
 * Declares a horizontal row of items that is populated from a list with a row index and published
 * and set identifiers. It also declares selection, inspection, mouse hover toggling and storing.
 */
using System.Collections.Generic;

namespace Astrea
{
    public interface IHorizontalSet<T>
    {
        /// <summary>
        /// isSelected defaults to false when callers leave it out.
        /// </summary>
        void Populate(List<T> itemList, int indexHorizontalSet, string publishedId, string setId, bool isSelected = false);
        int GetCurrentZoomableInstanceLineIndex();
        void ResetLineIndex();
        void Store();
        bool UpdateInspection();
        void DisableInspection();
        void OnToggleMouseOver();
        void OnToggleMouseExit();
        int GeVerticalCount();
        bool IsInspecting();
        void Select();
        void Inspect();
        void DisableToggle();
        string GetPublishedId();
        string GetSetId();
        void MouseOverCurrentZoomable();
    }
}
