/*
 * A star ability that, when fired, plays its sound, optionally sets a flag on the action queue,
 * and hands its battle action and value to an omen logic asset to run. Entering the star first
 * activates each configured effect on the player's PlayerEffects and then fires the ability.
 * Subclasses can override the protected getters to swap the action, omen or value that
 * OnActivateStarAbility uses. The cast source is the first active corrupted animal for an evil
 * constellation; otherwise it depends on the previous game state.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ActivateStarAbility", menuName = "Data/Battle/Effects/Orion/ActivateStar Ability")]    
    public class ActivateStarAbility : StarAbility
    {
        [Header("Battle Action")]        
        [SerializeField] protected BattleActions.BattleAction battleAction;        
        [SerializeField] protected OmenLogic omenLogic;
        [SerializeField] protected int actionValue;
        
        [Header("On Entering Star Actions")]        
        [SerializeField] private Effect[] onEnteringStarEffects;
        
        [Header("DisableEnqueueNormalPurifyCorruptCoroutineAction")] 
        [SerializeField] private bool disableEnqueueNormalPurifyCorruptCoroutineAction;
        
        [Header("Evil Constellation")]        
        [SerializeField] protected bool evilConstellation;
        [SerializeField] [NaughtyAttributes.ShowIf("evilConstellation")] protected CurrentCorruptedAnimals currentCorruptedAnimals;

        public int ActionValue => actionValue;

        protected virtual int GetModifiedActionValue()
        {
            return actionValue;
        }
        protected virtual BattleActions.BattleAction GetBattleAction()
        {
            return battleAction;
        }
        protected virtual OmenLogic GetOmenLogic()
        {
            return omenLogic;
        }
        
        /// <summary>
        /// Reads the serialized battleAction and actionValue directly, not the overridable getters,
        /// so the text shows the base action and value wrapped in the shared cast-orb format.
        /// </summary>
        public override string GetLocalizedDescription()
        {
            return GetLocalizedDescriptionWithCastOrb(battleAction.GetActionDescription(actionValue));   
        }

        /// <summary>
        /// The cast-orb localized string is the Smart.Format template, and the description fills
        /// its first placeholder.
        /// </summary>
        protected string GetLocalizedDescriptionWithCastOrb(string description)
        {
            return Smart.Format(GetCastOrbLocalizedDescription(), description);
        }
        
        protected string GetLocalizedDescriptionWithoutFormat()
        {
            return "";
        }
  
        public override void OnEnteringStar()
        {
            // Effects are activated in array order before the ability itself fires; with an empty
            // array the ability simply fires.
            PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
            for (int i = 0; i < onEnteringStarEffects.Length; i++)
            {
                playerEffects.IsEffectActiveWithActivation(onEnteringStarEffects[i], true);
            }
            OnActivateStarAbility();
        }

        public override void OnActivateStarAbility()
        {
            PlaySFX();
            CheckDisableEnqueueNormalPurifyCorruptCoroutineAction();
            GetOmenLogic().ActivateOmen(GetBattleAction(), GetModifiedActionValue(), source: evilConstellation ? currentCorruptedAnimals.activeCorruptedAnimals.First() : GetCastOrbSource());
        }

        /// <summary>
        /// The source is null when the previous state was the start-of-player-turn state, and the
        /// player object otherwise.
        /// </summary>
        protected GameObject GetCastOrbSource() => ReferenceSingleton<GameStateManager>.Instance.PreviouslyGameState == ReferenceSingleton<GameStateManager>.Instance.StartPlayerTurnState ? null : ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject;
        
        protected void CheckDisableEnqueueNormalPurifyCorruptCoroutineAction()
        {
            // This only ever sets the queue flag to true; leaving the option off does not clear a
            // flag set earlier.
            if (disableEnqueueNormalPurifyCorruptCoroutineAction)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.DisableEnqueueNormalPurifyCorruptCoroutineAction = true;
            }
        }
    }
}
