/*
 * Shows one dice face as UI, either a single action or a framed pair, each drawn by an
 * ActionFaceInstance2D from the face's battle actions and modified values. Initialize has to run
 * first, because it caches the dice, the face and the forge marker that UpdateDiceFace and the
 * description panel read. Compendium state switches the glow and frame raycasting. An optional
 * outline takes a material from the first action's mandatory flag. Unlockable faces trigger their
 * effect and leave the forge marker alone.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NaughtyAttributes;

namespace Astrea
{
    public class DiceFaceInstance2D : ZoomableInstance
    {
        [Header("Texture Outline")]
        [SerializeField] private bool enableOutline;
        /// <summary>
        /// Used when the face's first battle action has no mandatory interaction; mustUseOutline
        /// covers the mandatory case.
        /// </summary>
        [SerializeField, ShowIf("enableOutline")] private Material playerDiceOutline;
        [SerializeField, ShowIf("enableOutline")] private Material mustUseOutline;

        [Header("Components")]
        [SerializeField] protected Image outlineCircle;

        [Header("One Action Components")]
        [SerializeField] private GameObject oneAction;
        [SerializeField] private ActionFaceInstance2D ActionFaceInstance2D;

        [Header("Double Action Components")]
        [SerializeField] private Image doubleActionFrame;
        [SerializeField] private GameObject doubleAction;
        [SerializeField] private ActionFaceInstance2D firstActionFaceInstance;
        [SerializeField] private ActionFaceInstance2D secondActionFaceInstance;

        [Header("Camera Config")]
        [SerializeField] private bool useDefaultCamera;

        [Header("Transform Position Override")]
        [SerializeField] private TransformPositionOverride[] transformPositionOverrides;

        [Header("Unlockable")]
        [SerializeField] bool unlockable;
        [SerializeField, ShowIf("unlockable")] UnlockableVFX unlockableVFX;

        [Header("Compendium")]
        [SerializeField] private bool isCompendium;
        [SerializeField, ShowIf("isCompendium")] private Image glow;
        [SerializeField, ShowIf("isCompendium")] private Image actionCircleFrame;

        protected DiceFace diceFace;
        protected Dice dice;

        private ForgeDiceFace forgeDiceFace;
        public ForgeDiceFace ForgeDiceFace { get => forgeDiceFace; }
        /// <summary>
        /// Guards the child lookup so it runs once per object, even across repeated Initialize
        /// calls.
        /// </summary>
        private bool forgeDiceFaceSetted;


        protected override void Awake()
        {
            // Unless the inherited camera is kept, the dice preview camera is set before
            // base.Awake, so the value is in place when the base setup runs.
            if (!useDefaultCamera)
            {
                cameraEnum = CameraEnum.DicePreview;
            }
            base.Awake();
        }

        public void Initialize(Dice dice, DiceFace diceFace, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            if (isCompendium)
            {
                // Undiscovered entries lose their glow and make the action frame a raycast target;
                // discovered entries do the reverse.
                if (compendiumItemState == CompendiumItemState.Undiscovered)
                {
                    glow.enabled = false;
                    actionCircleFrame.raycastTarget = true;
                }
                else
                {
                    glow.enabled = true;
                    actionCircleFrame.raycastTarget = false;
                }
            }

            if (!forgeDiceFaceSetted)
            {
                // Passing true includes inactive children, so a forge marker that starts hidden is
                // still found.
                forgeDiceFace = GetComponentInChildren<ForgeDiceFace>(true);
                forgeDiceFaceSetted = true;
            }
                     

            this.dice = dice;
            this.diceFace = diceFace;

            // With outlines off, the circle is hidden here, and UpdateDiceFace also skips choosing
            // its material.
            if (!enableOutline)
            {
                outlineCircle.gameObject.SetActive(false);
            }

            UpdateDiceFace(compendiumItemState);
            
            if (unlockable)
            {
               unlockableVFX.TryActivateUnlockableVFX();
            }
        }

        private void UpdateActionOutline()
        {
            if (diceFace.BattleAction.BaseBattleActionData.HasMandatoryBattleActionInteractionEnum())
            {
                outlineCircle.material = mustUseOutline;
            }
            else
            {
                outlineCircle.material = playerDiceOutline;
            }
        }

        public override void InitializeActionDescriptionPanel()
        {
            if (transformPositionOverrides.Length > 0)
            {
                actionDescriptionPanel.OverridePositions(transformPositionOverrides);
            }

            // The fifth argument is true only for the forge and forge-shop subclasses; the owner
            // is always passed as the player.
            actionDescriptionPanel.Initialize(diceFace, "", dice, true, this is DiceFaceInstance2DForge || this is DiceFaceInstance2DForgeShop, false, DiceOwnerEnum.PLAYER);
        }

        

        public void UpdateDiceFace(CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {

            oneAction.SetActive(!diceFace.EnableSecondAction);
            doubleAction.SetActive(diceFace.EnableSecondAction);

            if (diceFace.EnableSecondAction)
            {
                // The bool flags a positive modifier: a modifier of 2 gives true, while 0 or a
                // negative value gives false. The value text comes from the modified value, not
                // the base one.
                firstActionFaceInstance.Initialize(diceFace.BattleAction, diceFace.ValueText(diceFace.ModifiedActionValue), diceFace.ActionValueModifier > 0, compendiumItemState);
                secondActionFaceInstance.Initialize(diceFace.SecondBattleAction, diceFace.ValueText(diceFace.SecondModifiedActionValue), diceFace.SecondActionValueModifier > 0, compendiumItemState);
                doubleActionFrame.gameObject.SetActive(true);
            }
            else
            {
                doubleActionFrame.gameObject.SetActive(false);
                ActionFaceInstance2D.Initialize(diceFace.BattleAction, diceFace.ValueText(diceFace.ModifiedActionValue), diceFace.ActionValueModifier > 0 , compendiumItemState);
            }


            if (enableOutline)
            {               
                UpdateActionOutline();
            }

            // Unlockable faces leave the forge marker as it is. Other faces need the marker cached
            // in Initialize, so this must not run before it.
            if (!unlockable)
            {
                forgeDiceFace.ToggleForgeDiceFace(dice, diceFace);
            }
        }

        public void ToggleActionValues(bool value)
        {
            // All three instances are toggled, including those in the hidden layout, so switching
            // layouts later keeps the same setting.
            ActionFaceInstance2D.ToggleActionValue(value);
            firstActionFaceInstance.ToggleActionValue(value);
            secondActionFaceInstance.ToggleActionValue(value);
        }

    }
}
