/*
 * Renders one action face as an icon plus a value label, tinted from the action's data. Initialize
 * must run first, because it stores the action and works out defaultColor, which ToggleActionFace
 * later reuses to restore the icon tint. An undiscovered compendium state blacks out both the icon
 * and the label and hides the number behind a question mark.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    using BattleActions;
    
    public class ActionFaceInstance2D : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Image actionImage;
        [SerializeField] private TextMeshProUGUI actionValue;

        /// <summary>
        /// Tint worked out in Initialize and shared by the label and, when the data asks for it, by
        /// the icon.
        /// </summary>
        private Color defaultColor;
        
        private BattleAction battleAction;

        public Image ActionImage => actionImage;
        public TextMeshProUGUI ActionValue => actionValue;

        public void Initialize(BattleAction battleAction, string actionAmount, bool empowered, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            //for Daily Run, all the Actions will always be treated to be Discovered
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun)
            {
                compendiumItemState = CompendiumItemState.Discovered;
            }
             
            BaseBattleActionData baseBattleActionData = battleAction.BaseBattleActionData;
            
            this.battleAction = battleAction;

            // When EnableColorReference is set, the referenced colour takes precedence over
            // ActionColor.
            defaultColor = ((baseBattleActionData.EnableColorReference)) ? (baseBattleActionData.colorReference.Value) : (baseBattleActionData.ActionColor);

            // A sprite set on the action instance takes precedence over the sprite from its base
            // data.
            if(!battleAction.BattleActionSprite)                    
            {
                actionImage.sprite = baseBattleActionData.ActionSprite;
            }
            else if(battleAction.BattleActionSprite != null)
            {
                actionImage.sprite = battleAction.BattleActionSprite;
            }

            if(compendiumItemState == CompendiumItemState.Discovered)
            {
                actionImage.color = (baseBattleActionData.ApplyColorToActionIcon) ? (defaultColor) : (Color.white);
            }
            else
            {
                actionImage.color = Color.black;
            }

            // Empowered values get a caret suffix, so "3" shows as "3^"; undiscovered faces still
            // show only "?".
            if(empowered)
                actionAmount += "^";
            
            if(compendiumItemState == CompendiumItemState.Discovered)
            {
                actionValue.color = defaultColor;                   
                
                actionValue.SetText(actionAmount);
            }
            else
            {
                actionValue.color = Color.black;                   
                
                actionValue.SetText("?");
            }
        }

        public void ToggleActionFace(bool toggle, Color disabledColor)
        {
            // Enabled restores the tint Initialize gave a discovered icon, and disabled uses the
            // caller's colour.
            actionImage.color = (toggle) ? ((battleAction.BaseBattleActionData.ApplyColorToActionIcon) ? (defaultColor) : Color.white) : (disabledColor);
        }

        public void ToggleActionValue(bool toggle)
        {
            actionValue.gameObject.SetActive(toggle);
        }
    }
}
