/*
 * A forge reward option holding one dice face. It builds its localized button label and, when
 * chosen, publishes itself through forgeDiceRewardReference. It also makes sure the pooled forge
 * canvas exists and carries the caller's after-confirm callback, then raises OnForgeDiceReward.
 * The reference must be set before the event, because ForgeDicePanel.OnForgeDiceReward reads the
 * face back from that reference.
 */
using GalreNia.ObjectPool;
using NaughtyAttributes;
using GalreNia.Variables;
using GalreNia.Events;
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>Forge Dice Reward ScriptableObject.</summary>
    [CreateAssetMenu(fileName = "ForgeDiceReward", menuName = "Data/Rewards/ForgeDiceReward")]
    public class ForgeDiceReward : ConfirmReward
    {
        /// <summary>
        /// Localized text holds {0} for the action name and {1} for the action value, which are
        /// filled by Smart.Format below.
        /// </summary>
        private const string forgeEventButtonID = "ForgeEventButton";
        
        [Header("Forge Action")]
        [SerializeField] private DiceFace diceFace;
        
        [Header("Dice Rewards")] 
        [SerializeField] private VoidEvent OnForgeDiceReward;
        [SerializeField] private GameObject forgeDiceRewardPanelPrefab;
        [SerializeField] private CameraReference dicePreviewCameraReference;
        [SerializeField] private ForgeDiceRewardReference forgeDiceRewardReference;
        [SerializeField] private GameObjectReference forgeDicePoolCanvasGameObjectReference;

        [SerializeField] private bool enableCharacter;
        /// <summary>
        /// ShowIf only hides the field in the inspector; the Character property returns it either
        /// way.
        /// </summary>
        [SerializeField, ShowIf("enableCharacter")] private Character character;

        public DiceFace DiceFace => diceFace;
        public bool EnableCharacter => enableCharacter;
        public Character Character => character;

        /// <summary>Gets the ForgeDiceReward name. Also, adds the amount.</summary>
        public override string GetRewardName() //Ex: Instead of getting surge damage, be given surge ×2.
        {
            String localizedText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(forgeEventButtonID);

            //Removes ×{1} if DiceFace.ActionValue is == EffectsValues.NO_VALUE (0 value or damage bash for example)
            if (diceFace.ActionValue == EffectsValues.NO_VALUE)  
            {
                // Russian text drops " ×{1}" as a whole, while other languages drop only the {1}
                // placeholder and an optional leading space. For example, "{0} {1}" becomes "{0}",
                // so a face without a value shows just its action name.
                if(LanguagesIndexes.IsCurrentLanguageRussian()) 
                {
                    localizedText = localizedText.Replace(" ×{1}", ""); //No "×" for russians
                } else 
                {
                    localizedText = localizedText.Replace(" {1}", "").Replace("{1}", ""); //ENG-BR do not support "×" like russian language.
                }
            }
            
            // The argument order matches the placeholders: action name for {0}, ActionValue for
            // {1}.
            return Smart.Format(localizedText, diceFace.BattleAction.GetActionName(), diceFace.ActionValue);
        }

        /// <summary>Starts giving the ForgeDiceReward.</summary>
        public override void GetReward(Action OnAfterConfirmingAction = null)
        {
            // Set first so the panel reads this reward's face when it opens.
            forgeDiceRewardReference.Set(this);

            // First use creates the pool and fetches an instance; the GameObjectReference then
            // keeps it for later calls.
            if (forgeDicePoolCanvasGameObjectReference.value == null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(forgeDiceRewardPanelPrefab);
				forgeDicePoolCanvasGameObjectReference.value = ReferenceSingleton<PoolHandler>.Instance.GetObject(forgeDiceRewardPanelPrefab.name);
                
                forgeDicePoolCanvasGameObjectReference.value.GetComponent<ForgeDicePoolCanvas>().SetOnAfterConfirmingAction(OnAfterConfirmingAction);
                // The camera is assigned only here, on the first creation.
                forgeDicePoolCanvasGameObjectReference.value.GetComponent<Canvas>().worldCamera = dicePreviewCameraReference.value; //First time only it gets the camera.
            } else
            {
                // Later calls fetch from the pool by prefab name and only refresh the
                // after-confirm callback.
                ReferenceSingleton<PoolHandler>.Instance.GetObject(forgeDiceRewardPanelPrefab.name).GetComponent<ForgeDicePoolCanvas>().SetOnAfterConfirmingAction(OnAfterConfirmingAction);
            }
            
            OnForgeDiceReward.Raise();
        }
    }
}
