/*
 * Manages a companion's dice in battle. Spawn3DDice first rerolls the chaotic faces of the basic
 * die, and of the boost die when boosted, through GenerateDice. Only then does it update the
 * action value modifier and hand off to the base spawn. RestoreDiceToDefaultState resets the
 * spawned dice. PlayActivationAnimation plays sound, VFX and the shared activation coroutine, and
 * keeps a public flag raised until the attack animation time has passed. GetSeaRequiemAmount
 * counts how many enabled dice carry a given action.
 */
using UnityEngine;
using Febucci.UI;
using Febucci.UI.Core;
using System.Collections;
using Astrea.BattleActions;
using System.Collections.Generic;
using GalreNia.Variables;

namespace Astrea
{
    public class CompanionAbility : UnitsDiceActivation
    {
        [Header("VFX")]
        [SerializeField] private GameObject sentinelUsingDiceVFX;

        /// <summary>
        /// Read in Awake from the same GameObject; PlayActivationAnimation takes the dice sound
        /// from its CompanionSFXData, so it must not run before Awake.
        /// </summary>
        private CompanionInitializer companionInitializer;

        /// <summary>
        /// Set true by PlayActivationAnimation and cleared by CompanionActivationAnimation, so it
        /// reads true from that call until attackAnimationDuration plus 0.1 seconds later.
        /// </summary>
        private bool playActivationAnimationEnqueued;
        public bool PlayActivationAnimationEnqueued => playActivationAnimationEnqueued;

        private void Awake()
        {
            companionInitializer = GetComponent<CompanionInitializer>();
        }

        #region BattleEffects
        /// <summary>
        /// The boost die is only looked at inside the basic-die check, so when no basic die is
        /// spawned nothing is reset, even if a boost die exists.
        /// </summary>
        public void RestoreDiceToDefaultState()
        {
            if(BasicDiceSpawned)
            {
                ResetDice(ref basicDice, basicDiceInstance);

                if (boosted && BoostDiceSpawned)
                {
                    ResetDice(ref boostDice, boostDiceInstance);
                }
            }
        }

        /// <summary>
        /// Faces are resolved by GenerateDice before UpdateActionValueModifier and the base spawn
        /// run, so both see the rerolled faces rather than the chaotic placeholders.
        /// </summary>
        public override void Spawn3DDice()
        {
            GenerateDice(ref basicDice);
            if (boosted)
            {
                GenerateDice(ref boostDice);
            }

            UpdateActionValueModifier();
            base.Spawn3DDice();
        }

        /// <summary>
        /// Takes the first face whose action is a ChaoticAction but not an InvokeAction and draws a
        /// random die from that action using the face's ActionValue. Every position that isn't such
        /// a chaotic face keeps its original face. Example: faces [Strike, Chaotic, Chaotic, Guard]
        /// with drawn faces [a, b, c, d] become [Strike, b, c, Guard]. With no chaotic face the die
        /// is left as it was.
        /// </summary>
        internal static void GenerateDice(ref Dice die)
        {
            int chaoticFaceIndex = -1;
            for (int i = 0; i < die.GetDiceFaces(false).Length; i++)
            {
                DiceFace diceFace = die.GetDiceFaces(false)[i];
                if (diceFace.BattleAction is ChaoticAction && !(diceFace.BattleAction is InvokeAction))
                {
                    chaoticFaceIndex = i;
                    break;
                }
            }

            if (chaoticFaceIndex > -1)
            {
                ChaoticAction chaoticAction = die.GetDiceFaces(false)[chaoticFaceIndex].BattleAction as ChaoticAction;
                // The drawn die's faces are copied as new instances before they are placed on this
                // die.
                DiceFace[] newFaces = chaoticAction.GetRandomDice(die.GetDiceFaces(false)[chaoticFaceIndex].ActionValue).CopyDiceFacesAsNewInstances();

                // When this flag is set, the drawn faces are searched once more, and a chaotic
                // face among them triggers one further draw; only this single extra level is
                // resolved.
                if (chaoticAction.RandomPlayerDieSentinelAction)
                {
                    chaoticFaceIndex = -1;
                    for (int i = 0; i < newFaces.Length; i++)
                    {
                        DiceFace newFace = newFaces[i];
                        if (newFace.BattleAction is ChaoticAction && !(newFace.BattleAction is InvokeAction))
                        {
                            chaoticFaceIndex = i;
                            break;
                        }
                    }

                    if (chaoticFaceIndex > -1)
                    {
                        ChaoticAction innerChaoticAction = newFaces[chaoticFaceIndex].BattleAction as ChaoticAction;
                        newFaces = innerChaoticAction.GetRandomDice(newFaces[chaoticFaceIndex].ActionValue).CopyDiceFacesAsNewInstances();
                    }
                }

                // The original faces are indexed by the drawn die's positions, so the original die
                // must have at least as many faces as the drawn one.
                for (int i = 0; i < newFaces.Length; i++)
                {
                    DiceFace originalFace = die.GetDiceFaces(false)[i];
                    if (!(originalFace.BattleAction is ChaoticAction) || originalFace.BattleAction is InvokeAction)
                    {
                        newFaces[i] = originalFace;
                    }
                }

                die.SetDiceFaces(newFaces);
            }
        }

        /// <summary>
        /// Raises the flag first, then starts the shared activation coroutine and the flag-clearing
        /// coroutine, which run side by side.
        /// </summary>
        public void PlayActivationAnimation()
        {
            playActivationAnimationEnqueued = true;
            SFXHandler.Instance.PlaySFX(companionInitializer.CompanionSFXData.UsingDice);
            GalreNia.VFXHandler.Instance.SpawnVFX(sentinelUsingDiceVFX, transform.position, 5f); 
            StartCoroutine(ActivationAnimation(null));
            StartCoroutine(CompanionActivationAnimation());
        }

        private IEnumerator CompanionActivationAnimation()
        {
            yield return new WaitForSeconds(attackAnimationDuration + .1f);
            playActivationAnimationEnqueued = false;
        }
        #endregion

        #region SeaRequiem
        /// <summary>
        /// Returns 0, 1 or 2: one for the basic die and one for the boost die when boosted, each
        /// counted only if spawned, action-enabled and carrying the given action. The boost die is
        /// skipped whenever no basic die is spawned.
        /// </summary>
        public int GetSeaRequiemAmount(BattleAction seaRequiemAction)
        {
            int seaRequiemAmount = 0;
            if (BasicDiceSpawned)
            {
                if (basicDiceInstance.ActionEnabled && basicDice.DiceHasAction(seaRequiemAction))
                {
                    seaRequiemAmount++;
                }

                if (boosted && BoostDiceSpawned)
                {
                    if (boostDiceInstance.ActionEnabled && boostDice.DiceHasAction(seaRequiemAction))
                        seaRequiemAmount++;
                }
            }
            return seaRequiemAmount;
        }


        #endregion
    }
}
