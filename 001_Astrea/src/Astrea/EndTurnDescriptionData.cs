/*
 * Supplies the end-turn button's tooltip, hover sound and hover event as a data asset. OnMouseOver
 * checks whether the hand, companions or runes still hold a must-use die or action, stores the
 * answer in isAnyMustUseDice, then plays the negative or positive sound and raises the matching
 * event. ButtonDescription reads that stored flag, so the text it returns reflects the most recent
 * OnMouseOver call.
 */
using UnityEngine;
using GalreNia.Events;
using FMODUnity;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EndTurnDescriptionData", menuName = "Data/UIDescriptionData/EndTurnDescriptionData", order = 0)]
    public class EndTurnDescriptionData : ButtonDescriptionData
    {
        const string mustUseActionNotUsedDescriptionID = "EndTurnMustUse";

        [Header("Assets")]
        [SerializeField] CurrentCompanions currentCompanions = null;
        [SerializeField] Astrea.BattleActions.PlayerCurrentRunes playerCurrentRunes = null;

        [Header("Events")]
        [SerializeField] VoidEvent OnMouseOverEndTurnMustUse = null;
        [SerializeField] VoidEvent OnMouseOverEndTurn = null;

        [Header("SFX")]
        [SerializeField] EventReference uiTurnEndNegative = default;
        [SerializeField] EventReference uiTurnEndPositive = default;

        /// <summary>
        /// Written only by OnMouseOver and read by GetButtonDescription; NonSerialized keeps this
        /// runtime state out of the saved asset.
        /// </summary>
        [System.NonSerialized] bool isAnyMustUseDice = false;

        public override string ButtonDescription => GetButtonDescription();

        public string GetButtonDescription()
        {
            if (isAnyMustUseDice)
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(mustUseActionNotUsedDescriptionID);

            // The localized description is a SmartFormat template; its first placeholder receives
            // the draw amount with modifiers applied.
            return Smart.Format(GetLocalizedDescription(), ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDrawDicesAmountWithModifiersForDescription());
        }

        public override void OnMouseOver()
        {
            // While the perpetual clock omen action exists or the trickery run modifier is active,
            // the must-use checks are skipped and the warning is never shown.
            if (ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.PerpetualClockOmenAction != null
                || ReferenceSingleton<Astrea.RunModifiers.RunModifiersManager>.Instance.GoddessTrickeryRunModifierActive)
                isAnyMustUseDice = false;
            else
                isAnyMustUseDice = ReferenceSingleton<PlayerDiceHandHolder>.Instance.IsAnyMustUseDice() || currentCompanions.IsAnyMustUseDice() || playerCurrentRunes.IsAnyMustUseAction();


            if (isAnyMustUseDice)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiTurnEndNegative);
                OnMouseOverEndTurnMustUse.Raise();

                return;
            }

            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiTurnEndPositive);
            OnMouseOverEndTurn.Raise();
        }

        public override bool IsButtonClickable()
        {
            // Returns false whenever a joystick is in use, and true otherwise.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return false;

            return true;
        }
    }
}
