/*
 * Records timing and turn counts for one run, held as a ScriptableObject asset.
 * OnResetToStartRunState builds one TurnsArea per area, and InitializeTurnsBattle appends a
 * TurnsBattle to the area the map handler reports as current. IncreaseBattleTurn and
 * EndTurnsBattle then act on that latest battle. Execute is meant to be called repeatedly and
 * advances the run, area and battle timers from unscaled frame time. Every per-area lookup indexes
 * TurnsAreas with MapHandler.CurrentAreaIndex, so that index has to stay inside the array the
 * reset built.
 */
using System;
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;
using GalreNia.Variables;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerRunStats", menuName = "Data/PlayerRunStats")]
    public class PlayerRunStats : ScriptableObject
    {
        /// <summary>
        /// Stats for one battle; its turn counter is raised by IncreaseBattleTurn and its timer
        /// runs until isBattleEnded is set.
        /// </summary>
        [Serializable]
        public class TurnsBattle
        {
            public int AreaLevelIndex;
            public NodeEnum NodeEnum;
            public string BattlePackage;
            public int BattleTurnCounter;

            public float BattleTimer;

            public bool isBattleEnded;

            public TurnsBattle(int AreaLevelIndex, NodeEnum NodeEnum, string BattlePackage)
            {
                this.AreaLevelIndex = AreaLevelIndex;
                this.NodeEnum = NodeEnum;
                this.BattlePackage = BattlePackage;
                this.BattleTurnCounter = 0;
                this.BattleTimer = 0;
                this.isBattleEnded = false;
            }

            /// <summary>
            /// Uses unscaled delta time so the timer keeps running while Time.timeScale is slowed
            /// or zero.
            /// </summary>
            public void Execute()
            {
                BattleTimer += Time.unscaledDeltaTime;
            }
        }

        [Serializable]
        public class TurnsArea
        {
            public int AreaIndex;
            public List<TurnsBattle> TurnsBattles = new();
            public float AreaTimer;

            public TurnsArea(int AreaIndex)
            {
                this.AreaIndex = AreaIndex;
            }
            
            /// <summary>
            /// Sums turns across all battles in the area, e.g. battles with 3, 5 and 2 turns give
            /// 10; an area with no battles gives 0.
            /// </summary>
            public int AreaTurnCounter()
            {
                int counter = 0;

                for (int i = 0; i < TurnsBattles.Count; i++)
                {
                    counter += TurnsBattles[i].BattleTurnCounter;
                }
                
                return counter;
            }
            
            public void Execute()
            {
                AreaTimer += Time.unscaledDeltaTime;
            }
        }

        [Header("Run Stats")]
        public float RunTotalTime;

        public int TurnCounterTotal;
        /// <summary>
        /// Empty until OnResetToStartRunState runs, which is why Execute checks the length before
        /// touching any area.
        /// </summary>
        public TurnsArea[] TurnsAreas = new TurnsArea[0];

        public TurnsArea CurrentTurnArea
        {
            get { return TurnsAreas[ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentAreaIndex]; }
        }

        public TurnsBattle CurrentBattle
        {
            // The most recent battle in the current area is treated as the active one.
            get { return CurrentTurnArea.TurnsBattles.Last(); }
        }

        public List<TurnsBattle> CurrentTurnAreaTurnsBattles
        {
            get { return CurrentTurnArea.TurnsBattles; }
        }

        public int CurrentAreaIndex
        {
            get { return ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentAreaIndex; }
        }

        [SerializeField] private bool forcedSeed;

        [Header("Assets")]
        [SerializeField, Expandable] private IntReference runSeedIntReference;

        [SerializeField] private SaveSystem saveSystem;

        public IntReference RunSeedIntReference => runSeedIntReference;

        [Header("Events")] [SerializeField] private StringEvent OnUpdateTurnCounter;

        public void OnResetToStartRunState()
        {
            RunTotalTime = 0f;
            TurnCounterTotal = 0;
            // Four areas, indices 0 to 3; each entry is built with its own index so AreaIndex
            // matches its slot.
            TurnsAreas = new TurnsArea[4];

            for (int i = 0; i < TurnsAreas.Length; i++)
            {
                TurnsAreas[i] = new TurnsArea(i);
            }
        }

        public void GenerateSeed()
        {
            // With forcedSeed set, the value already stored in the reference is kept, so a fixed
            // seed can be replayed.
            if (!forcedSeed)
            {
                runSeedIntReference.SetValue(RandomUtilities.RandomInt(99999999));
            }
        }

        public int GetSeed()
        {
            return runSeedIntReference.Value;
        }

        public void InitializeTurnsBattle()
        {
            string battlePackage = "";

            // Package priority: the second-phase flag wins over both custom event checks, which
            // win over the node's own BattlePackage.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase)
            {
                battlePackage = "AstreaSecondPhase";
            }
            else if (ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentCustomEventSetup is MeissaBattleCustomEventSetup)
            {
                battlePackage = "MeissaBattle";
            }
            else if (ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentCustomEventSetup is CorruptedChestBattleCustomEventSetup)
            {
                battlePackage = "CorruptedChest";
            }
            else
            {
                battlePackage = ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentNodeData.BattlePackage;
            }

            // Appending makes the new battle the one CurrentBattle and IncreaseBattleTurn act on,
            // so this has to run before either of them for each battle.
            TurnsAreas[ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentAreaIndex].TurnsBattles
                .Add(new TurnsBattle(
                    ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentAreaLevelIndex,
                    ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentNodeData.NodeEnum,
                    battlePackage));
        }
        public void EndTurnsBattle()
        {
            CurrentBattle.isBattleEnded= true;
        }


        public void Execute()
        {
            // No time is counted while the game is in its death state.
            if (GameStateManager.Instance.IsOnDeathState)
            {
                return;
            }
            
            // Frames of one second or more are left out of the run total, e.g. a 0.016 s frame is
            // added but a 1.5 s stall is not; the area and battle timers have no such cap.
            if (Time.unscaledDeltaTime < 1f)
            {
                RunTotalTime = RunTotalTime + Time.unscaledDeltaTime;
            }

            if (TurnsAreas.Length > 0)
            {
                // Only the latest battle ticks, and only until EndTurnsBattle marks it ended; the
                // area timer keeps running even between battles.
                if (TurnsAreas[ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentAreaIndex].TurnsBattles.Count > 0 && !CurrentBattle.isBattleEnded)
                {
                    CurrentBattle.Execute();
                }

                CurrentTurnArea.Execute();
            }

        }

        public void IncreaseBattleTurn()
        {
            // The new count is formatted into the localized TurnCounter text, e.g. going from 2 to
            // 3 turns raises the event with 3 filled in, and then the run-wide total also goes up
            // by one.
            TurnsAreas[ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentAreaIndex].TurnsBattles.Last().BattleTurnCounter++;

            string content = string.Format(LocalizationManager.Instance.GetLocalizedString("TurnCounter"),
                TurnsAreas[ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentAreaIndex].TurnsBattles.Last().BattleTurnCounter
                    .ToString());
            
            OnUpdateTurnCounter.Raise(content);

            TurnCounterTotal++;
        }
    }
}
