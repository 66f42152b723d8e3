/*
 * Base MonoBehaviour for map node visuals. It keeps the node's row index and a current-highlight
 * flag, and uses both to decide whether the visited marker shows. Subclasses override SetData,
 * GetData and the highlight methods; the marker appears only for a visited node that is not also
 * the current one.
 */
using UnityEngine;



namespace Astrea

{

    public abstract class BaseNodeView : MonoBehaviour, INodeView

    {

        [SerializeField] protected GameObject visitedHighlight;

        /// <summary>
        /// Row of this node, -1 until SetRowIndex is called; OnRowIndexHighlightEvent compares it
        /// against the row being highlighted.
        /// </summary>
        [SerializeField] protected int rowIndex = -1;



        protected bool isCurrentlyHighlighted;



        public bool IsCurrentlyHighlighted()

        {

            return isCurrentlyHighlighted;

        }



        public virtual void SetData(NodeViewData data)

        {



        }



        public void SetName(string name)

        {

            gameObject.name = name;

        }



        public string GetName()

        {

            return gameObject.name;

        }



        public virtual NodeViewData GetData()

        {

            return new NodeViewData();

        }



        public virtual void SetVisitedHighlight(bool wasVisited)

        {

            visitedHighlight.SetActive(wasVisited && !isCurrentlyHighlighted);

        }



        public virtual void SetCurrentHighlight(bool isCurrentlyHighlighted)

        {

            this.isCurrentlyHighlighted = isCurrentlyHighlighted;

        }



        public void SetRowIndex(int index)

        {

            rowIndex = index;

        }



        /// <summary>
        /// Marks this node visited only when its row is strictly below the given one: with rowIndex
        /// 2, an event for row 4 shows the marker and one for row 2 hides it.
        /// </summary>
        public void OnRowIndexHighlightEvent(int rowIndex)

        {

            SetVisitedHighlight(this.rowIndex < rowIndex);

        }



        public void ToggleActionDescriptionPanel(bool value)

        {

            if (value)

            {

                // Expects a MouseOverButtons component on this same GameObject.
                GetComponent<MouseOverButtons>().OnMouseOver();

            }

            else

            {

                GetComponent<MouseOverButtons>().OnMouseExit();

            }

        }

    }

}
