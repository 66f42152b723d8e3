/*
 * Runs the opening sequence of a battle when this state starts. First comes an intro that picks
 * background music, shows the battle start panel and may play an enemy start-of-battle sound,
 * visual effect and screen shake. Then come turn setup, the enemies' start-of-battle feedbacks,
 * the omen and run-modifier start-of-battle actions, and finally the first turn. Every step runs
 * in one coroutine on CoroutineHandler with fixed delays in between, so each stage waits for the
 * one before it.
 */
using Astrea.GameStates;
using Astrea.RunModifiers;
using DG.Tweening;
using GalreNia;
using GalreNia.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace Astrea
{
    [CreateAssetMenu(fileName = "InitializeBattleState", menuName = "Data/Battle/Game States/InitializeBattleState")]
    public class InitializeBattleState : GameState
    {
        [Header("Turn Panel")]

        [SerializeField] private VoidEvent OnShowBattleStartPanel;

        [Header("Enemies")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private BattleCorruptedAnimals currentBattleCorruptedAnimals;
        [SerializeField] private FloatFloatEvent OnScreenShake;
        [SerializeField] private float startOfBattleScreenShakePower;
        [SerializeField] private float startOfBattleScreenShakeDuration;

        [Header("BGM")]
        [SerializeField] private VoidEvent OnPlayBossBattleBGM;
        [SerializeField] private VoidEvent OnPlayBattleBGM;

        [SerializeField] private MapHandler mapHandler;

        [Header("Screenshake And Sound")]
        [SerializeField] private SaveSystem saveSystem;

        public override void OnStartState()
        {
            base.OnStartState();

            // The sequence is handed to CoroutineHandler and keeps running after OnStartState
            // returns; this method does not wait for it.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(InitializeBattleCoroutine());
        }

        private IEnumerator InitializeBattleCoroutine()
        {
            CoroutineHandler coroutineHandler = ReferenceSingleton<CoroutineHandler>.Instance;

            // This branch shows the start panel right away, with no wait, and raises no music
            // event.
            if (ReferenceSingleton<BattleHandler>.Instance.IsOnAstreaFirstPhaseBattle())
            {
                OnShowBattleStartPanel.Raise();
                ReferenceSingleton<GameplayHandler>.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();
            }
            else if (currentCorruptedAnimals.IsAnyEnemyWithStartOfBattleSFX())
            {
                // With sound, screen shake and visual effects all off, the enemy intro is skipped.
                // Only the panel is shown, followed by a 0.4 s wait, and this branch raises no
                // music event.
                if (!saveSystem.IsSFXEnabled() &&
                    !saveSystem.LoadScreenShake() &&
                    !ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
                {
                    OnShowBattleStartPanel.Raise();
                    ReferenceSingleton<GameplayHandler>.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();
                    yield return new WaitForSeconds(0.4f);
                }
                else
                {
                    yield return new WaitForSeconds(0.5f);
                    currentCorruptedAnimals.IsAnyEnemyWithStartOfBattleSFXPlayIt();
                    // The visual effect data comes only from the battle's first corrupted animal.
                    UnitsMiscData unitMiscData = currentBattleCorruptedAnimals.CorruptedAnimals.First().UnitsMiscData;
                    if (unitMiscData && ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && unitMiscData.EnableStartOfBattleVFX)
                    {
                        ReferenceSingleton<VFXHandler>.Instance.GetVFX(unitMiscData.StartOfBattleVFX, 5);
                    }
                    OnScreenShake.Raise(startOfBattleScreenShakePower, startOfBattleScreenShakeDuration);
                    // The panel and the music come 2 s after the screen shake is raised.
                    yield return new WaitForSeconds(2f);
                    OnShowBattleStartPanel.Raise();
                    ReferenceSingleton<GameplayHandler>.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();
                    if (mapHandler.BossBattle)
                    {
                        OnPlayBossBattleBGM.Raise();
                    }
                    else
                    {
                        OnPlayBattleBGM.Raise();
                    }
                }
            }
            else
            {
                // On the Astreas Heart area, boss music plays only when
                // AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase is set. A boss battle
                // there without that flag raises no music event.
                if (mapHandler.IsOnAstreasHeart)
                {
                    if (mapHandler.BossBattle && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase)
                    {
                        OnPlayBossBattleBGM.Raise();
                    }
                    else if (!mapHandler.BossBattle)
                    {
                        OnPlayBattleBGM.Raise();
                    }
                }
                else if (mapHandler.BossBattle)
                {
                    OnPlayBossBattleBGM.Raise();
                }
                else
                {
                    // Tutorial setups get no battle music from this state.
                    if (!mapHandler.IsTutorialSetup)
                    {
                        OnPlayBattleBGM.Raise();
                    }
                }

                OnShowBattleStartPanel.Raise();
                ReferenceSingleton<GameplayHandler>.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();
                yield return new WaitForSeconds(0.4f);
            }

            ReferenceSingleton<TurnManager>.Instance.InitializeTurnsBattle();

            // The longest enemy feedback time is measured before any feedback starts, and it later
            // serves as the single wait for all of them.
            List<GameObject> enemies = currentCorruptedAnimals.activeCorruptedAnimals;
            float longestStartOfBattleEnemyInitializeEffectsDuration = 0f;
            for (int i = 0; i < enemies.Count; i++)
            {
                float startOfBattleEnemyInitializeEffectsDuration = enemies[i].GetComponent<CorruptedAnimalEffects>().UnitFeedbackHandler.GetTotalTimeEffectFeedbacksAnimation();
                if (startOfBattleEnemyInitializeEffectsDuration > longestStartOfBattleEnemyInitializeEffectsDuration)
                {
                    longestStartOfBattleEnemyInitializeEffectsDuration = startOfBattleEnemyInitializeEffectsDuration;
                }
            }

            yield return new WaitForSeconds(1.2f);

            // All enemies' feedbacks start at once and are not awaited one by one; the wait below
            // covers the slowest. For example, durations of 0.8 s and 1.5 s give a 1.5 s wait plus
            // 0.6 s.
            for (int i = 0; i < enemies.Count; i++)
            {
                UnitFeedbackHandler unitFeedbackHandler = enemies[i].GetComponent<CorruptedAnimalEffects>().UnitFeedbackHandler;
                coroutineHandler.Run(unitFeedbackHandler.FeedbacksCoroutine());
            }

            // If no enemy reports a positive duration, both extra waits are skipped.
            if (longestStartOfBattleEnemyInitializeEffectsDuration > 0f)
            {
                yield return new WaitForSeconds(longestStartOfBattleEnemyInitializeEffectsDuration);
                yield return new WaitForSeconds(0.6f);
            }

            // Omen actions finish before run-modifier actions start, since each step yields on
            // what Run returns.
            yield return coroutineHandler.Run(ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.ActivateStartOfBattleOmenActions());
            yield return coroutineHandler.Run(ReferenceSingleton<RunModifiersManager>.Instance.ActivateStartOfBattleRunModifierActions());

            yield return new WaitForSeconds(0.3f);

            // The first turn starts only after every step above and a final 0.3 s pause.
            ReferenceSingleton<TurnManager>.Instance.InitializeTurn();
        }
    }
}
