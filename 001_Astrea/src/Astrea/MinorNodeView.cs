/*
 * Icon node visual that, when marked unlockable, also shows the data's ButtonName and asks its
 * UnlockableVFX to try to play.
 */
using UnityEngine;

using TMPro;

using NaughtyAttributes;



namespace Astrea

{

    public class MinorNodeView : IconNodeView

    {

        [Header("Unlockable")]

        [SerializeField] private bool unlockable = false;

        [SerializeField, ShowIf(nameof(unlockable))] private TextMeshProUGUI nodeViewUnlockedText;

        [SerializeField, ShowIf(nameof(unlockable))] private UnlockableVFX unlockableVFX;



        public override void SetData(NodeViewData data)

        {

            base.SetData(data);



            if (unlockable)

            {

                // Runs after base.SetData, so the icon and tooltip are already set when the unlock
                // text and effect appear.
                nodeViewUnlockedText.SetText(data.ButtonName);

                unlockableVFX.TryActivateUnlockableVFX();

            }

        }



        /// <summary>
        /// Editor buttons for testing the current highlight on this subclass.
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
