/*
 * Keeps the HUD heart row in step with the run's current and maximum hearts, and runs the
 * sequences for losing, sacrificing, gaining and restoring hearts. Heart counts live in the shared
 * PlayerRunData. Methods here change them, then call UpdateCurrentHearts, which repaints the
 * sprites, triggers battle-only omen checks and raises OnUpdateCurrentHearts. Losing a heart first
 * checks two prevention paths. It then plays a delayed single-heart animation, a tutorial refill,
 * or the full game-over sequence ending in the lose panel. The order of these steps is set by
 * delayed invokes timed by shared float references.
 */
using UnityEngine;
using UnityEngine.UI;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using GalreNia.EnumExtensions;
using UnityEngine.Events;
using FMODUnity;

namespace Astrea {

    public class PlayerHearts : MonoBehaviour {

        [Header("Shake")]
        [SerializeField] private float shakeDuration;
        [SerializeField] private float shakePower;

        [Header("Lose Heat or Game Animation")]
        [SerializeField] private FloatReference delayToUpdateCorruptionMeterFloatReference;
        [SerializeField] private FloatReference loseHeartLoseGameVFXDelayFloatReference;

        [Header("Event")]
        [SerializeField] private VoidEvent OnPlayerCompletelyCorrupted;
        [SerializeField] private FloatFloatEvent OnScreenShake;
        [SerializeField] private VoidEvent OnResetUsedRunes;
        [SerializeField] private VoidEvent OnResetPlayerCurrentCorruption;
        [SerializeField] private VoidEvent OnPlayerCompletelyCorruptedAnimation;
        [SerializeField] private VoidEvent OnPlayerLoseHeartAnimation;
        [SerializeField] private VoidEvent OnLoseHeartPrevented;
        [SerializeField] private IntEvent OnUpdateCurrentHearts;

        [Header("Components")]
        [SerializeField] private Image[] hearts;
        [SerializeField] private Sprite goodHeart;
        [SerializeField] private Sprite badHeart;
        [SerializeField] private Transform runesPanel;

        [Header("Player")]
        [SerializeField] private GameObjectReference playerGameObjectReference;
        [SerializeField] private MapHandler mapHandler;

        [Header("Player Lose")]
        [SerializeField] private GameObject playerLosePanelPrefab;

        [Header("Score")]
        [SerializeField] private PlayerScoreXPData playerScoreXPData;

        [Header("Tutorial")]
        [SerializeField] private VoidEvent OnPlayerLoseAllHeartsOnTutorial;

        [Header("VFX")]
        [SerializeField] private GameObject loseHeartVFXPrefab;

        [Header("SFX")]
        [SerializeField] private EventReference beforeLosingHeartSFX;

        private void Start() {
            InitializeHearts();
        }

        public void InitializeHearts() {            
            // Nested delays: after three frames the slots for the max are laid out, and after
            // three more frames the current hearts are repainted. Each call schedules its own
            // pair, so repeated calls, as from OnModifyMaxHearts, each run both steps.
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () => {
                SetupCurrentPlayerHeart();
                InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () => {
                    UpdateCurrentHearts();
                });
            });
        }

        /// <summary>
        /// Shows every max slot as a good heart without changing the stored count or raising
        /// OnUpdateCurrentHearts.
        /// </summary>
        public void ShowMaxPlayerHeart() {
            SetupCurrentPlayerHeart();
            for (int i = 0; i < hearts.Length; i++) {
                hearts[i].sprite = goodHeart;
            }
        }

        void SetupCurrentPlayerHeart() {
            for (int i = 0; i < hearts.Length; i++) {
                // Example: with 5 images and a max of 3, indices 3 and 4 (hearts 4 and 5) are
                // deactivated and indices 0 to 2 are activated.
                if (i + 1 > ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerMaxHearts) {
                    hearts[i].gameObject.SetActive(false);
                } else {
                    hearts[i].gameObject.SetActive(true);
                }
            }
        }

        void UpdateCurrentHearts() {
            // Omen feedback runs only in battle scenes, before the sprites are repainted.
            if (GameScenesUtils.IsBattleScene()) {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerHeartModifiedCheckAzimuthRingOmenFeedback();
                ReferenceSingleton<HeveliusOmensHandler>.Instance.ActivateCarapaceVorpalPlate();
            }

            for (int i = hearts.Length - 1; i >= 0; i--) {
                // With 2 current hearts, indices 0 and 1 get goodHeart and index 2 and above get
                // badHeart. Hidden images past the max are also set, but they stay inactive.
                if (i + 1 > ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts) {
                    hearts[i].sprite = badHeart;
                } else {
                    hearts[i].sprite = goodHeart;
                }
            }

            OnUpdateCurrentHearts.Raise(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts);
        }

        public void OnPlayerLoseHeart() {
            PlayerLoseHeart(false);
        }

        public void OnPlayerSacrificeHeart() {
            PlayerLoseHeart(true);
        }

        void PlayerLoseHeart(bool sacrifice) {
            // Both prevention checks return before any heart is removed. The indigo-soul path also
            // resets used runes; the glass heart omen path only resets corruption. The omen is a
            // delegate that may be unset, so it is null-checked before it is called.
            if (playerGameObjectReference.value.GetComponent<PlayerEffects>().IsPlayerIndigoSoul()) {
                LoseHeartPrevented(true);
                return;
            }
            else if (ReferenceSingleton<MiscOmensHandler>.Instance.GlassHeartOmenAction != null && ReferenceSingleton<MiscOmensHandler>.Instance.GlassHeartOmenAction()) {
                LoseHeartPrevented(false);                
                return;
            }

            // The count is decremented before the zero test, so a count of 1 reaches the game-over
            // or tutorial path rather than the single-heart animation.
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts -= 1;

            // Battle losses and sacrifices feed separate score counters.
            if (!sacrifice) {
                playerScoreXPData.HeartsLostOnBattleCounter++;
            } else {
                playerScoreXPData.HeartsSacrificedCounter++;
            }

            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts == 0) {
                // Tutorial battles are recognised by the scene setup asset's name containing
                // "Tutorial", and they refill the hearts instead of ending the run.
                if (mapHandler.CurrentBattleSceneSetup.name.Contains("Tutorial")) {
                    PlayerCompletelyCorruptedTutorial();                    
                } else {
                    PlayerCompletelyCorrupted();
                }
            } else {
                PlayerLoseSingleHeart(sacrifice);
            }
        }

        void PlayerLoseHeartShake(bool weakerShake) {
            // Locals shadow the fields so halving affects only this call. Example: a duration of 1
            // and a power of 10 become 0.5 and 5 for the weak shake.
            float shakeDuration = this.shakeDuration;
            float shakePower = this.shakePower;

            if (weakerShake == true) {
                shakeDuration = shakeDuration / 2f;
                shakePower = shakePower / 2f;
            }

            CoroutineUtility.ShakeRoutine(this, runesPanel, shakeDuration, shakePower);
            CoroutineUtility.ShakeRoutine(this, this.transform, shakeDuration, shakePower);

            // The screen shake subtracts 0.4 from the field first and then halves for the weak
            // shake. Example: a duration of 1 gives 0.6, or 0.3 when weak.
            float shakeAnimationDuration = this.shakeDuration - 0.4f;
            if (weakerShake == true) {
                shakeAnimationDuration = shakeAnimationDuration / 2f;
            }
            OnScreenShake.Raise(0.2f, shakeAnimationDuration);
        }

        void PlayerLoseSingleHeart(bool sacrifice) {
            // The VFX is requested whether or not VFX is enabled. With VFX enabled, the warning
            // sound and a weak shake play now and the animation waits for the VFX delay. With VFX
            // disabled, the animation runs at once.
            ReferenceSingleton<VFXHandler>.Instance.GetVFX(loseHeartVFXPrefab, playerGameObjectReference.value.transform.position, 10f);
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled()) {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(beforeLosingHeartSFX);
                PlayerLoseHeartShake(true);
            }

            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled()) {
                InvokeAlternatives.Invoke(this, loseHeartLoseGameVFXDelayFloatReference.Value, () => {
                    LosingHeartAnimation(sacrifice);
                });
            } else {
                LosingHeartAnimation(sacrifice);
            }
        }

        void LosingHeartAnimation(bool sacrifice) {
            // Only battle losses are reported to analytics, not sacrifices. The corruption reset
            // is raised delayToUpdateCorruptionMeter seconds after the animation starts.
            if (!sacrifice) {
                ReferenceSingleton<AnalyticsManager>.Instance.PlayerLostHeartOnBattleAnalytics();
            }

            UpdateCurrentHearts();
            // CharacterSFXData is optional per character; Unity's object bool check skips the
            // sound when it is unassigned.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterSFXData) {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterSFXData.PlayerLosingHeartSFX();
            }
            PlayerLoseHeartShake(false);
            OnPlayerLoseHeartAnimation.Raise();
            InvokeAlternatives.Invoke(this, delayToUpdateCorruptionMeterFloatReference.Value, () => {
                OnResetPlayerCurrentCorruption.Raise();            
            });
        }

        void PlayerCompletelyCorrupted() {
            // Enters the death state and resets the time scale at once, before any delayed
            // visuals.
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.DeathState);
            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();

            ReferenceSingleton<VFXHandler>.Instance.GetVFX(loseHeartVFXPrefab, playerGameObjectReference.value.transform.position, 10f).GetComponent<LoseHeartVFX>().Initialize(true);

            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled()) {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(beforeLosingHeartSFX);
                PlayerLoseHeartShake(true);
            }

            // Unlike the single-heart path, this delay applies even with VFX disabled.
            InvokeAlternatives.Invoke(this, loseHeartLoseGameVFXDelayFloatReference.Value, () => {
                UpdateCurrentHearts();

                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterSFXData) {
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterSFXData.PlayerLosingGameSFX();
                }                
                PlayerLoseHeartShake(false);
                OnPlayerCompletelyCorruptedAnimation.Raise();
                // Scheduled on the CoroutineHandler instance rather than on this component. It
                // waits the full shake duration plus the VFX delay before spawning the lose panel
                // and raising OnPlayerCompletelyCorrupted.
                InvokeAlternatives.Invoke(CoroutineHandler.Instance, shakeDuration + loseHeartLoseGameVFXDelayFloatReference.Value, () => {
                    GameObject playerLoseVictoryPanel = Instantiate(playerLosePanelPrefab);
                    playerLoseVictoryPanel.GetComponent<PlayerLoseVictoryPanel>().Initialize(false);
                    OnPlayerCompletelyCorrupted.Raise();                    
                });
            });
        }

        void PlayerCompletelyCorruptedTutorial() {
            // Plays the normal single-heart loss at zero hearts. After both delays it refills to
            // the max, repaints and raises the tutorial event.
            PlayerLoseSingleHeart(false);
            InvokeAlternatives.Invoke(this, delayToUpdateCorruptionMeterFloatReference.Value + loseHeartLoseGameVFXDelayFloatReference.Value, () => {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerMaxHearts;
                UpdateCurrentHearts();            
                OnPlayerLoseAllHeartsOnTutorial.Raise();
            });
        }

        void LoseHeartPrevented(bool indigoSoul) {
            // Waits the same corruption-meter delay as a real loss before raising the resets and
            // OnLoseHeartPrevented.
            InvokeAlternatives.Invoke(this, delayToUpdateCorruptionMeterFloatReference.Value, () => {
                if (indigoSoul) {
                    OnResetUsedRunes.Raise();
                }

                OnResetPlayerCurrentCorruption.Raise();
                OnLoseHeartPrevented.Raise();
            });
        }

        public void OnPlayerGainHeart() {
            // Shakes the runes panel with its default settings, adds one heart and repaints.
            CoroutineUtility.ShakeRoutine(this, runesPanel);
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts++;
            UpdateCurrentHearts();
        }

        public void OnRecoverAllHearts() {
            CoroutineUtility.ShakeRoutine(this, runesPanel);
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerMaxHearts;
            UpdateCurrentHearts();
        }

        public void OnModifyMaxHearts(int amount) {
            // Lowering the max below the current count clamps the current count first: 4 current
            // with a new max of 3 gives 3. Raising the max leaves the current count unchanged.
            // InitializeHearts then lays the row out again after its frame delays.
            if (amount < ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts) {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts = amount;
            }

            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerMaxHearts = amount;
            
            InitializeHearts();
        }
    }

}
