/*
 * Keeps FMOD music and ambience playing across scene loads as a persistent singleton. Scene loads
 * and public event handlers choose an event reference and pass it, with a field holding that
 * track's EventInstance, to PlayBGM. PlayBGM leaves a track that is already playing alone;
 * otherwise it fades out currentEventInstance and starts the new one. Map ambience has its own
 * instance driven by the current area's environment data. The Music and Amb buses can stop
 * everything at once, and a snapshot instance is started and stopped around game pause.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Astrea
{
    public class BackgroundMusic : MonoBehaviour
    {
        #region Singleton
        public static BackgroundMusic instance;

        /// <summary>
        /// The first instance survives scene loads. Later duplicates destroy themselves and return
        /// early, so only the first one subscribes to sceneLoaded and fetches the buses.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            snapshotMenuPauseEventInstance = RuntimeManager.CreateInstance("snapshot:/snapshot_menu_pause");

            SceneManager.sceneLoaded += OnSceneLoaded;

            musicBus = RuntimeManager.GetBus("bus:/Music");
            ambienceBus = RuntimeManager.GetBus("bus:/Amb");
        }
        #endregion

        [Header("BGMs")]
        [SerializeField] private EventReference titleScreenEventReference;
        [SerializeField] private EventReference mapEventReference;
        [SerializeField] private EventReference shrineEventReference;

        [Header("Fanfares")]
        [SerializeField] private EventReference fanfareDefeatEventReference;
        [SerializeField] private EventReference fanfareWinEventReference;

        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler;

        [Header("Demo")]
        [SerializeField] private GameController gameController;

        private EventInstance snapshotMenuPauseEventInstance;

        /// <summary>
        /// currentEventInstance is the last track started by PlayBGM; the per-track fields let
        /// PlayBGM tell whether that track is already playing.
        /// </summary>
        private EventInstance currentEventInstance;
        private EventInstance titleScreenEventInstance;
        private EventInstance mapEventInstance;
        private EventInstance mapAmbienceEventInstance;
        private EventInstance shrineEventInstance;
        private EventInstance battleEventInstance;

        private EventInstance fanfareDefeatEventInstance;
        private EventInstance fanfareWinEventInstance;

        private Bus musicBus;
        private Bus ambienceBus;

        private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            UpdateBGM();
        }


        private void UpdateBGM()
        {
            if (GameScenesUtils.IsIntroCutscene())
            {
                // The intro cutscene plays the title theme only outside the demo, while the main
                // menu always plays it after stopping map ambience.
                if (!gameController.IsDemo)
                {
                    PlayBGM(titleScreenEventReference, ref titleScreenEventInstance);
                }
            }
            else if (GameScenesUtils.IsMainMenu())
            {
                mapAmbienceEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
                PlayBGM(titleScreenEventReference, ref titleScreenEventInstance);
            }
        }

        /// <summary>
        /// Example: calling OnPlayMapBGM twice finds mapEventInstance PLAYING the second time and
        /// returns, so the music continues without restarting.
        /// </summary>
        private void PlayBGM(EventReference eventReference, ref EventInstance instance)
        {
            instance.getPlaybackState(out PLAYBACK_STATE playbackState);

            if (playbackState == PLAYBACK_STATE.PLAYING)
            {
                return;
            }

            currentEventInstance.stop(STOP_MODE.ALLOWFADEOUT);

            instance = RuntimeManager.CreateInstance(eventReference);
            currentEventInstance = instance;
            instance.start();
            // release only marks the instance to be freed once it stops, so the handle kept in the
            // field still works for state queries and stop calls while it plays.
            instance.release();
        }

        /// <summary>
        /// The SFX bus is paused only when an SFXHandler exists in the scene; the pause snapshot
        /// starts either way.
        /// </summary>
        public void GamePause()
        {
            StartSnapshotMenuPauseEventInstance();

            if (ReferenceSingleton<SFXHandler>.Instance != null)
            {
                ReferenceSingleton<SFXHandler>.Instance.SetSFXBusPaused(true);
            }
        }

        public void GameResume()
        {
            StopSnapshotMenuPauseEventInstance();

            if (ReferenceSingleton<SFXHandler>.Instance != null)
            {
                ReferenceSingleton<SFXHandler>.Instance.SetSFXBusPaused(false);
            }
        }

        public void StartSnapshotMenuPauseEventInstance()
        {
            snapshotMenuPauseEventInstance.start();
        }

        public void StopSnapshotMenuPauseEventInstance()
        {
            snapshotMenuPauseEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
        }

        public void StopAllBGMAndAmbience()
        {
            // Unlike OnStopCurrentBGM, this cuts music and ambience with no fade-out.
            musicBus.stopAllEvents(STOP_MODE.IMMEDIATE);
            ambienceBus.stopAllEvents(STOP_MODE.IMMEDIATE);
        }

        public void OnPlayTitleScreenBGM()
        {
            // Outside the demo this handler does nothing.
            if (gameController.IsDemo)
            {
                mapAmbienceEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
                PlayBGM(titleScreenEventReference, ref titleScreenEventInstance);
            }
        }

        public void OnPlayTitleScreenBGMAstreaPurifiedCutscene()
        {
            PlayBGM(titleScreenEventReference, ref titleScreenEventInstance);
        }

        public void OnPlayMapBGM()
        {
            PlayBGM(mapEventReference, ref mapEventInstance);
        }

        /// <summary>
        /// At Astrea's Heart only ambience plays. Elsewhere, map music and ambience play unless the
        /// current level index equals Count - 2, where both stop. Example: with 5 levels, index 3
        /// is silent; with 0 levels Count - 2 is -2, so music always plays.
        /// </summary>
        public void OnGoToMap()
        {
            if (mapHandler.IsOnAstreasHeart)
            {
                currentEventInstance.stop(STOP_MODE.ALLOWFADEOUT);

                PlayMapAmbience();
            }
            else
            {
                if (mapHandler.CurrentAreaLevelIndex != mapHandler.Map.MapLevels.Count - 2 || mapHandler.Map.MapLevels.Count == 0)
                {
                    PlayBGM(mapEventReference, ref mapEventInstance);
                    PlayMapAmbience();
                }
                else
                {
                    mapAmbienceEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
                    currentEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
                }
            }
        }

        private void PlayMapAmbience()
        {
            AreaEnviromentData areaEnviromentData = mapHandler.CurrentArea.AreaEnviromentData;

            // Only the playback state is checked, so an ambience that is already playing keeps
            // going even when this area names a different one.
            if (areaEnviromentData.EnableMapAmbienceEventReference)
            {
                mapAmbienceEventInstance.getPlaybackState(out PLAYBACK_STATE playbackState);

                if (playbackState == PLAYBACK_STATE.PLAYING)
                {
                    return;
                }

                mapAmbienceEventInstance = RuntimeManager.CreateInstance(areaEnviromentData.MapAmbienceEventReference);
                mapAmbienceEventInstance.start();
                mapAmbienceEventInstance.release();
            }
            else
            {
                mapAmbienceEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
            }
        }

        /// <summary>
        /// Battle and boss music share battleEventInstance, so starting one while the other plays
        /// returns early, and OnStopBattleBGM stops whichever is playing.
        /// </summary>
        public void OnPlayBattleBGM()
        {
            mapAmbienceEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
            EventReference eventReference = mapHandler.CurrentArea.AreaEnviromentData.BattleEventReference;
            PlayBGM(eventReference, ref battleEventInstance);
        }

        public void OnPlayBossBattleBGM()
        {
            mapAmbienceEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
            EventReference eventReference = mapHandler.CurrentArea.AreaEnviromentData.BattleBossEventReference;
            PlayBGM(eventReference, ref battleEventInstance);
        }

        public void OnStopBattleBGM()
        {
            battleEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
        }

        public void OnPlayerCompletelyCorrupted()
        {
            // Fanfares go through PlayBGM, so they become currentEventInstance and fade out the
            // music that was playing.
            PlayBGM(fanfareDefeatEventReference, ref fanfareDefeatEventInstance);
        }

        public void OnPlayerVictory()
        {
            PlayBGM(fanfareWinEventReference, ref fanfareWinEventInstance);
        }

        public void OnPlayShrineBGM()
        {
            mapAmbienceEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
            PlayBGM(shrineEventReference, ref shrineEventInstance);
        }

        public void OnStopCurrentBGM()
        {
            musicBus.stopAllEvents(STOP_MODE.ALLOWFADEOUT);
            ambienceBus.stopAllEvents(STOP_MODE.ALLOWFADEOUT);
        }
    }
}
