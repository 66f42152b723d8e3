/*
 * Shows one battle action on a 3D die face as an icon sprite plus a value text, both colored from
 * the action's data. When the compendium state is anything but Discovered, the icon is drawn black
 * and the value reads "?", unless the game is in a daily run. Initialize has to run first: it
 * stores the action, caches the default colors and then sets the sprite and text. The toggle
 * methods later switch between those cached colors and a caller-given disabled color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea
{
    public class ActionFaceInstance3D : MonoBehaviour
    {
        [Header("Components")] 
        [SerializeField] private SpriteRenderer actionImage;
        [SerializeField] private TextMeshPro actionValue;
        
        /// <summary>
        /// Kept so SetBattleActionSprite can read its override sprite and GetColor can put its name
        /// in the fallback log.
        /// </summary>
        private BattleActions.BattleAction battleAction;
        /// <summary>
        /// Both defaults are cached by SetDefaultColors so ToggleActionFace can restore them after
        /// applying a disabled color.
        /// </summary>
        private UnityEngine.Color defaultActionImageColor;
        private UnityEngine.Color actionValueDefaultColor;

        private void Awake()
        {
            // This sets the render queue on the shared font material, so it applies to every text
            // that uses that material, not just this one.
            actionValue.fontSharedMaterial.renderQueue = 3102;
        }

        public void Initialize(BattleActions.BattleAction battleAction, string actionAmount, bool empowered,
            CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            this.battleAction = battleAction;
            var baseBattleActionData = battleAction.BaseBattleActionData;

            // The colors must be cached before the sprite and value are set, because both of those
            // steps read the cached colors.
            SetDefaultColors(baseBattleActionData);

            // Face
            SetBattleActionSprite(baseBattleActionData, compendiumItemState);
            
            // Value
            SetActionValue(actionAmount, empowered, compendiumItemState);
        }

        /// <summary>
        /// Uses the color reference's value when it is enabled and assigned; if it is enabled but
        /// null, it logs the action name and falls back to ActionColor, which is also used when the
        /// reference is disabled.
        /// </summary>
        private UnityEngine.Color GetColor(BaseBattleActionData baseBattleActionData)
        {
            UnityEngine.Color color;
            if (baseBattleActionData.EnableColorReference)
            {
                if (baseBattleActionData.colorReference != null)
                    color = baseBattleActionData.colorReference.Value;
                else
                {
                    Debug.LogFormat("------ baseBattleActionData.colorReference is NULL. Action Name: {0}. FallBack to baseBattleActionData.ActionColor -----", battleAction.name);
                    color = baseBattleActionData.ActionColor; 
                }
            }
            else
                color = baseBattleActionData.ActionColor;

            return color;
        }

        private void SetDefaultColors(BaseBattleActionData baseBattleActionData)
        {
            var color = GetColor(baseBattleActionData);
            // The icon is tinted only when ApplyColorToActionIcon is set; otherwise white leaves
            // the sprite's own colors unchanged, while the value text always takes the action
            // color.
            defaultActionImageColor = baseBattleActionData.ApplyColorToActionIcon ? color : Color.white;
            actionValueDefaultColor = GetColor(baseBattleActionData);
        }

        private void SetBattleActionSprite(BaseBattleActionData baseBattleActionData, 
            CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            // Unity object truthiness treats a missing or destroyed sprite as false, so the base
            // data sprite is used in that case.
            actionImage.sprite = battleAction.BattleActionSprite ? battleAction.BattleActionSprite : baseBattleActionData.ActionSprite;

            // In a daily run every icon is shown, whatever the compendium state.
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun)
                compendiumItemState = CompendiumItemState.Discovered;

            if (compendiumItemState == CompendiumItemState.Discovered)
            {
                actionImage.color = defaultActionImageColor;
            }
            else
            {
                // Undiscovered actions show only a black silhouette of the icon.
                actionImage.color = UnityEngine.Color.black;
            }
        }

        private void SetActionValue(string actionAmount, bool empowered, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun)
                compendiumItemState = CompendiumItemState.Discovered;
            
            if (empowered)
            {
                // A caret marks an empowered value, e.g. "5" becomes "5^".
                actionAmount += "^";
            }

            if (compendiumItemState == CompendiumItemState.Discovered)
            {
                actionValue.SetText(actionAmount);
                actionValue.color = actionValueDefaultColor;
            }
            else
            {
                actionValue.SetText("?");
                actionValue.color = UnityEngine.Color.black;
            }
        }

        // Turn On and Off ActionFace Components
        public void ToggleActionValue(bool toggle)
        {
            // Deactivates the whole text object rather than clearing it, so its text and color are
            // still there when it is turned back on.
            actionValue.gameObject.SetActive(toggle);
        }

        public void ToggleActionFace(bool toggle, UnityEngine.Color disabledColor)
        {
            // Passing true restores the colors cached by SetDefaultColors, whatever compendium
            // state Initialize was given.
            actionImage.color = toggle ? defaultActionImageColor : disabledColor;
            actionValue.color = toggle ? actionValueDefaultColor : disabledColor;
        }
    }
}
