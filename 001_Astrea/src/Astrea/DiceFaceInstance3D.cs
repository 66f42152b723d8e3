/*
 * Builds the display of one die face from a DiceFace. The face is either covered by a hide object
 * or shown through a single ActionFaceInstance3D, or through a pair of them when the face has a
 * second action. Each instance gets the modified value text and whether its modifier is positive.
 * A forge marker appears on non-enemy dice whose face keeps changes. SetDiceFace must run before
 * ToggleDiceFaceValue or ToggleCompanionDice, since those read the stored face to choose which
 * instances to address.
 */
using UnityEngine;

namespace Astrea
{
    public class DiceFaceInstance3D : MonoBehaviour
    {
        [Header("One Action Components")] 
        [SerializeField] private GameObject oneAction;
        [SerializeField] private ActionFaceInstance3D actionFaceInstance;
        [Header("Double Action Components")] 
        [SerializeField] private SpriteRenderer doubleActionFrame;
        [SerializeField] private GameObject doubleAction;
        [SerializeField] private ActionFaceInstance3D firstActionFaceInstance;
        [SerializeField] private ActionFaceInstance3D secondActionFaceInstance;
        [Header("Hide Dice Face Component")]
        [SerializeField] private GameObject hideDiceFace;
        [Header("Forge Feedback")] 
        [SerializeField] private GameObject forgeDiceFace;
        
        /// <summary>
        /// Set by SetDiceFace; the toggle methods branch on its EnableSecondAction and would hit a
        /// null reference if called before it.
        /// </summary>
        private DiceFace diceFace;

        private Color diceColor;

        public void SetDiceFace(DiceFace diceFace, DiceTier diceTier, bool previewReward, bool hideDiceFace = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            this.diceFace = diceFace;

            // This first turns both layouts off and shows the cover; when the face is not hidden,
            // the next lines switch on only the matching layout.
            ToggleHideDiceFace(hideDiceFace);
            
            if (!hideDiceFace)
            {
                oneAction.SetActive(!diceFace.EnableSecondAction);
                doubleAction.SetActive(diceFace.EnableSecondAction);
                 
                if (diceFace.EnableSecondAction)
                {
                    // A modifier above zero marks the value as empowered, e.g. a modifier of 2
                    // appends "^", while zero or negative adds nothing.
                    firstActionFaceInstance.Initialize(diceFace.BattleAction,
                        diceFace.ValueText(diceFace.ModifiedActionValue), diceFace.ActionValueModifier > 0,
                        compendiumItemState);
                    secondActionFaceInstance.Initialize(diceFace.SecondBattleAction,
                        diceFace.ValueText(diceFace.SecondModifiedActionValue), diceFace.SecondActionValueModifier > 0,
                        compendiumItemState);
                    // The tier's frame sprite is only needed by the double-action layout.
                    doubleActionFrame.sprite = diceTier.DoubleActionFrameSprite;
                }
                else
                {
                    actionFaceInstance.Initialize(diceFace.BattleAction,
                        diceFace.ValueText(diceFace.ModifiedActionValue), diceFace.ActionValueModifier > 0,
                        compendiumItemState);
                }   
            }
            
            // This runs even for hidden faces, so a hidden non-enemy face with KeepChanges still
            // shows the forge marker, while enemy dice never do.
            if (diceTier.Enemy)
            {
                forgeDiceFace.SetActive(false);
            }
            else
            {
                forgeDiceFace.SetActive(false);
                forgeDiceFace.SetActive(diceFace.KeepChanges);
            }

            diceColor = diceTier.DiceColor;
        }

        public void ToggleHideDiceFace(bool toggle)
        {
            oneAction.SetActive(!toggle);
            doubleAction.SetActive(!toggle);
            hideDiceFace.SetActive(toggle);
            // Passing false activates both layouts at once and leaves the forge marker off until
            // SetDiceFace runs again.
            if(toggle)
                forgeDiceFace.SetActive(false);
        } 
        
        public void ToggleDiceFaceValue(bool toggle)
        {
            if (diceFace.EnableSecondAction)
            {
                firstActionFaceInstance.ToggleActionValue(toggle);
                secondActionFaceInstance.ToggleActionValue(toggle);
            }
            else
            {
                actionFaceInstance.ToggleActionValue(toggle);
            }
        }
        
        public void ToggleCompanionDice(bool toggle)
        {
            if (diceFace.EnableSecondAction)
            {
                // Passing false greys the icon and value to opaque 0.3 grey, and true restores
                // their cached action colors.
                firstActionFaceInstance.ToggleActionFace(toggle, new Color(.3f, .3f, .3f, 1));
                secondActionFaceInstance.ToggleActionFace(toggle, new Color(.3f, .3f, .3f, 1));
            }
            else
            {
                actionFaceInstance.ToggleActionFace(toggle, new Color(.3f, .3f, .3f, 1));
            }   
        }
    }
}
