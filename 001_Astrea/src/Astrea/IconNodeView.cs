/*
 * Node visual built from a NodeViewData: it shows the icon, feeds the tooltip and drives a set of
 * DOTween highlight animations. Turning the current highlight on hides the visited look and
 * restarts the animations. Turning it off rewinds and pauses them and resets the fade images to
 * white.
 */
using UnityEngine;

using UnityEngine.UI;



using DG.Tweening;

using DG.Tweening.Core;



using NaughtyAttributes;



using System.Collections.Generic;



namespace Astrea

{

    public class IconNodeView : BaseNodeView

    {

        [SerializeField] protected Image icon;

        [SerializeField] protected MouseOverButtons tooltip;

        [SerializeField] List<DOTweenAnimation> currentHighlights = new List<DOTweenAnimation>();

        [SerializeField] List<Image> currentFadeImages = new List<Image>();



        [SerializeField] private NodeViewData data;



        protected virtual void Start()

        {

            ClearFades();

        }



        public override void SetData(NodeViewData data)

        {

            // Unity's null check: null or destroyed data leaves the previous icon, tooltip and
            // stored data untouched.
            if (data)

            {

                this.data = data;

                icon.sprite = data.Icon;

                tooltip.SetButtonDescriptionData(data);

                tooltip.SetCameraEnum(CameraEnum.DicePreview);

            }

        }



        public override NodeViewData GetData()

        {

            return data;

        }



        public override void SetCurrentHighlight(bool isCurrentHighlighted)

        {

            base.SetCurrentHighlight(isCurrentHighlighted);



            if (isCurrentHighlighted)

            {

                // Runs after base has stored the flag; on battle nodes this virtual call also
                // shows the slash again and restores the corruption sprite.
                SetVisitedHighlight(false);



                for (int i = 0; i < currentHighlights.Count; i++)

                {

                    currentHighlights[i].DORestart();

                }

            }

            else

            {

                for (int i = 0; i < currentHighlights.Count; i++)

                {

                    // Restarting and then pausing leaves each animation held at its first frame,
                    // not wherever it last stopped.
                    currentHighlights[i].DORestart();

                    currentHighlights[i].DOPause();

                }



                ClearFades();



            }

        }



        private void ClearFades()

        {

            for (int i = 0; i < currentFadeImages.Count; i++)

            {

                currentFadeImages[i].color = Color.white;

            }

        }



        /// <summary>
        /// Inspector buttons for trying the current highlight in the editor.
        /// </summary>
        [Button("Current ON")]

        void CurrentON()

        {

            SetCurrentHighlight(true);

        }



        [Button("Current OFF")]

        void CurrentOFF()

        {

            SetCurrentHighlight(false);

        }

    }

}
