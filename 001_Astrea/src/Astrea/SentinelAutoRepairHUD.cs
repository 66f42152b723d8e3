/*
 * Drives the HUD that counts down the turns until a broken sentinel repairs itself. Each call to
 * CheckSentinelBrokenTurnsCounter advances the counter, updates the number and the fill, and
 * reports when the count reaches repairTimerTurns; ResetSentinelBrokenTurnsCounter starts the
 * count again. Once the player is completely corrupted the HUD is disabled and
 * ShowSentinelAutoRepairHUD does nothing. It is also not shown while the malfunctioning sentinels
 * run modifier is active.
 */
using UnityEngine;
using UnityEngine.UI;
using GalreNia;
using GalreNia.Events;
using TMPro;
using DG.Tweening;
using Astrea.RunModifiers;

namespace Astrea
{
    public class SentinelAutoRepairHUD : MouseOverButtons
    {
        [Header("Animation")]
        [SerializeField]
        private float delayToShowSentinelAutoRepairHUD = 0f;
        [SerializeField]
        private float fillAmountDuration;

        [Header("Turns Amount")]
        [SerializeField]
        private int repairTimerTurns = 3;
        [SerializeField]
        private float delayToRepairSentinel = 0.4f;
        [SerializeField]
        private float companionRepairedAutomaticallyDelayForStartPlayerTurnState = 0.7f;

        [Header("Components")]
        [SerializeField]
        private Image sentinelAutoRepairFilling;
        [SerializeField]
        private TextMeshProUGUI autoRepairCounter;
        [SerializeField]
        private FadeCanvasGroup fadeCanvasGroup;

        /// <summary>
        /// Turns passed since the sentinel broke; the HUD shows repairTimerTurns minus this value.
        /// </summary>
        private int sentinelBrokenTurnsCounter = 0;
        private bool playerCompletelyCorrupted = false;

        public float DelayToRepairSentinel => delayToRepairSentinel;

        public float CompanionRepairedAutomaticallyDelayForStartPlayerTurnState => companionRepairedAutomaticallyDelayForStartPlayerTurnState;

        public void Initialize(bool playerCompletelyCorrupted)
        {
            // Returns before the fill and alpha are reset, because the object is disabled and
            // ShowSentinelAutoRepairHUD checks the stored flag.
            if (playerCompletelyCorrupted)
            {
                this.playerCompletelyCorrupted = true;
                gameObject.SetActive(false);
                return;
            }

            sentinelAutoRepairFilling.fillAmount = 0f;
            fadeCanvasGroup.CanvasGroup.alpha = 0f;
        }

        public void ShowSentinelAutoRepairHUD()
        {
            if(!ReferenceSingleton<RunModifiersManager>.Instance.MalfunctioningSentinelsRunModifierActive && !playerCompletelyCorrupted)
            {
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToShowSentinelAutoRepairHUD, () =>
                {
                    fadeCanvasGroup.Fade(true);
                });
            }
        }

        public bool CheckSentinelBrokenTurnsCounter()
        {
            sentinelBrokenTurnsCounter++;

            UpdateRepairTimeCounter();

            // Uses equality, not >=: with repairTimerTurns 3 the third call returns true, and a
            // fourth call without a reset returns false.
            if(sentinelBrokenTurnsCounter == repairTimerTurns)
            {
                return true;
            }

            return false;
        }

        public void UpdateRepairTimeCounter()
        {
            autoRepairCounter.SetText((repairTimerTurns - sentinelBrokenTurnsCounter).ToString());
            // The fill grows from 0 to 1 as turns pass; for example, 1 of 3 turns gives fill 0.333
            // and the counter text 2. The change is tweened with DOTween over fillAmountDuration.
            sentinelAutoRepairFilling.DOFillAmount((float)sentinelBrokenTurnsCounter / (float)repairTimerTurns, fillAmountDuration).SetEase(Ease.OutQuad);
        }

        public void ResetSentinelBrokenTurnsCounter()
        {
            sentinelBrokenTurnsCounter = 0;
            UpdateRepairTimeCounter();
        }

        public override void InitializeActionDescriptionPanel()
        {
            if (positionOverride)
            {
                actionDescriptionPanel.OverridePositions(transformPositionOverrides);
            }

            // The description panel gets the same remaining-turn count as the counter text.
            actionDescriptionPanel.InitializeButtonDescription(buttonDescriptionData, repairTimerTurns - sentinelBrokenTurnsCounter);
        }

        public void OnPlayerCompletelyCorruptedAnimation()
        {
            gameObject.SetActive(false);
        }
    }
}
