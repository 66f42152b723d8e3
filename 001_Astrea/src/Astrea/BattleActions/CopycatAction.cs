/*
 * Turns the die stored at selection time into a copy of the first die the player chooses, then
 * rolls it. ActionSelected must run before Cast because it stores copycatDiceInstance. Cast blocks
 * interaction and waits a frame. It then copies each face of the chosen die onto that stored die
 * in CopyDie, and casts the shared RerollAction on that die alone with the non-reroll type.
 */
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CopycatAction", menuName = "Data/Battle/Battle Actions/Orion/Copycat Action")]
    public class CopycatAction : ChooseDiceAction
    {
        [Header("Action Instance Reference")]
        [SerializeField] private ActionInstanceReference actionInstanceReference = null;
        [Header("Events")]
        [SerializeField] private VoidEvent OnRollDices = null;
        [System.NonSerialized] private DiceInstance copycatDiceInstance = null;

        /// <summary>
        /// From the player's hand, more than one die must be in hand; in any other case one die is
        /// enough.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if (playerHand)
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 1;

            return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 0;
        }

        public override void ActionSelected(int amount)
        {
            base.ActionSelected(amount);

            // Null if the reference holds something that is not a DiceInstance.
            copycatDiceInstance = actionInstanceReference.Value as DiceInstance;
        }

        public override void Cast(GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance,
                delegate
                {
                    CopyDie(source);
                    RerollAction rerollAction = ReferenceSingleton<AssetsReference>.Instance.RerollAction;
                    rerollAction.ExternalCast(new List<DiceInstance>() { copycatDiceInstance }, RollDiceActionType.NONREROLL, source);
                });
        }

        private void CopyDie(GameObject source)
        {
            // Only the first chosen die is used; it is sent back to its position before the copy
            // is built.
            DiceInstance dieToCopy = diceList.First();
            diceList.First().GoBackToOriginalPositionAnimation();
            
            Dice dice = dieToCopy.Dice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
            
            // The loop runs over the source die's face count and writes at the same indices into
            // the copycat die's faces, so the copycat die needs at least that many faces. The
            // companion ability's modifier is refreshed once per face.
            for (int i = 0; i < dieToCopy.Dice.GetDiceFaces(false).Length; i++)
            {
                dice.GetDiceFaces()[i] = new DiceFace(dieToCopy.Dice.GetDiceFaces()[i]);
                copycatDiceInstance.Dice.GetDiceFaces()[i] = dice.GetDiceFaces()[i];

                copycatDiceInstance.Dice.GetDiceFaces()[i].UpdateActionValueModifier();
                CompanionAbility ability = source.GetComponent<CompanionAbility>();
                if (ability != null)
                    ability.UpdateActionValueModifier();
            }

            // Runs once all faces are replaced: the trail is removed and the shown face is redrawn
            // from the new faces.
            copycatDiceInstance.KillTrail();
            copycatDiceInstance.UpdateDiceFace(copycatDiceInstance);
        }
    }
}
