/*
 * Acts as one die-face tile in the forge pool, turning a click into a forge proposal. A click on a
 * face whose battle action is NonForgeable shakes the tile and plays a refusal sound. Any other
 * face triggers a copy of the die, with the face at the same slot overwritten by the forge
 * reward's action and value. The tile raises [original, copy], records its own transform for the
 * confirm panel and previews the forged face on itself. Every tile also listens for the chosen
 * event, which locks further clicks. On cancel it unlocks, and only the chosen tile reverts its
 * preview. Hiding the pool clears both flags. On confirm, only the chosen tile plays the forge VFX
 * and sound.
 */
using Febucci.UI;
using FMODUnity;
using NaughtyAttributes;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;

namespace Astrea
{
    public class DiceFaceInstance2DForge : DiceFaceInstance2D
    {
        public bool IsMeChosen => isMeChosen;

        [Header("Forge Reward")]
        [SerializeField] private ForgeDiceRewardReference forgeDiceRewardReference;

        [Header("Event")]
        [SerializeField] private ListDiceEvent OnDiceFaceToForgeChosen;

        [Header("Reference")]
        [SerializeField] private TransformReference selectedTransformReference;

        [Header("Non Forgeable Feedback")]
        [SerializeField] private float shakeAmount;
        [SerializeField] private float shakeDuration;
        [SerializeField] private EventReference cantUseActionSFX;

        [Header("Forge VFX")]
        [SerializeField] private GameObject forgeVFXPrefab;
        [SerializeField] private float delayToVFX;
        [SerializeField] private EventReference forgeSFX;

        private bool diceFaceChosen;
        private bool isMeChosen;

        private DiceFace oldFace;

        private Coroutine shakeCoroutine;
        private Vector3 originalLocalPosition;

        /// <summary>
        /// Captures the resting local position, which is used to snap back when a shake is
        /// interrupted.
        /// </summary>
        private void Start()
        {
            originalLocalPosition = transform.localPosition;
        }

        public void OnDiceFaceChosen()
        {
            // Set on every tile by OnDiceFaceToForgeChosenListener, so one choice blocks clicks on
            // all tiles until cancel or hide.
            if (diceFaceChosen)
            {
                return;
            }
            if (DiceFaceInstanceIsNonForgeableFace())
            {
                return;
            }
            isMeChosen = true;

            // The slot is looked up in the original die so the same slot can be edited in the
            // copy.
            int index = dice.GetDiceFaceIndex(diceFace);

            Dice newDice = dice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            DiceFace newForgedDiceFace = newDice.GetDiceFaces(false)[index];
            // Both the current and the New action and value fields take the reward's values, so
            // the face shows the forged action.
            newForgedDiceFace.BattleAction = forgeDiceRewardReference.Value.DiceFace.BattleAction;
            newForgedDiceFace.NewBattleAction = forgeDiceRewardReference.Value.DiceFace.BattleAction;
            newForgedDiceFace.ActionValue = forgeDiceRewardReference.Value.DiceFace.ActionValue;
            newForgedDiceFace.NewActionValue = forgeDiceRewardReference.Value.DiceFace.ActionValue;

            // Any second action the old face had is dropped from the forged face.
            newForgedDiceFace.EnableSecondAction = false;

            newForgedDiceFace.KeepChanges = true;

            // Writes the edited face back into the copy's face slot.
            newDice.GetDiceFaces(false)[index] = newForgedDiceFace;

            List<Dice> diceList = new List<Dice>();
            diceList.Add(dice);
            diceList.Add(newDice);

            // ConfirmForgeDiceCanvas reads this transform to place its panel over this tile.
            selectedTransformReference.value = transform;

            OnDiceFaceToForgeChosen.Raise(diceList);

            // The old face is kept so OnCancelForge can put the preview back.
            oldFace = diceFace;
            diceFace = newForgedDiceFace;
            UpdateDiceFace();
        }

        public bool DiceFaceInstanceIsNonForgeableFace()
        {
            int index = dice.GetDiceFaceIndex(diceFace);
            if (dice.GetDiceFaces(false)[index].BattleAction.NonForgeable)
            {
                // If a shake is still running, it is stopped and the tile reset to the saved rest
                // position, so offsets never add up. Otherwise the rest position is refreshed
                // first.
                if (shakeCoroutine != null)
                {
                    StopCoroutine(shakeCoroutine);
                    transform.localPosition = originalLocalPosition;
                }
                else
                {
                    originalLocalPosition = transform.localPosition;
                }
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(cantUseActionSFX);
                shakeCoroutine = StartCoroutine(CoroutineUtility.ShakeRoutineEnumerator(transform, shakeDuration, shakeAmount, () =>
                {
                    // Clearing the handle at the end is what lets the next refusal take the else
                    // branch.
                    shakeCoroutine = null;
                }));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Locks this tile whatever the list holds, including on the tile that raised it.
        /// </summary>
        public void OnDiceFaceToForgeChosenListener(List<Dice> diceList)
        {
            diceFaceChosen = true;
        }

        public void OnHideForgeDicePoolCanvas()
        {
            diceFaceChosen = false;
            isMeChosen = false;
        }

        /// <summary>
        /// Every tile unlocks, but only the tile that was chosen reverts to oldFace.
        /// </summary>
        public void OnCancelForge()
        {
            diceFaceChosen = false;
            if (isMeChosen)
            {
                isMeChosen = false;
                diceFace = oldFace;
                UpdateDiceFace();
            }
        }

        public void OnDiceFaceToForgeConfirm(List<Dice> diceList)
        {
            if (isMeChosen)
            {
                // VFX and sound are delayed by delayToVFX seconds after confirmation and spawned
                // at the tile's current position.
                InvokeAlternatives.Invoke(this, delayToVFX, () =>
                {
                    ReferenceSingleton<VFXHandler>.Instance.SpawnVFX(forgeVFXPrefab, transform.position, 5f);
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(forgeSFX);
                });
            }
        }
    }
}
