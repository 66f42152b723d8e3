/*
 * Plays the banner that announces battle start and each turn. Each request sets the banner's text,
 * nebula sprite, icon sprites, icon positions and spark effect from per-state data. It then fades
 * the canvas group toward alpha 1 along a curve and disables the canvas when that fade completes.
 * If a banner is still visible, it is first faded to 0 over 0.3 s before the new one is set up.
 * One coroutine handle tracks the running fade, so each new request stops the last one.
 */
using DG.Tweening;
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Astrea
{
    public class TurnPanel : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Localization keys for the battle start banners; turn banners use the key passed in to
        /// OnTurnChange.
        /// </summary>
        private const string AMBUSH_BATTLE_ID = "AmbushBattle";
        private const string BATTLE_START_ID = "BattleStart";

        #endregion Constants

        #region Serialized Fields

        [Header("Fade")]
        [SerializeField] private AnimationCurve fadeCurve = default;
        [SerializeField] private float fadeDuration = default;

        [Header("Turn Panel States Data")]
        [SerializeField] private TurnPanelStatesData turnPanelStatesDataBattleStart = default;
        [SerializeField] private TurnPanelStatesData turnPanelStatesDataAmbush = default;
        [SerializeField] private ParticleSystem battleStartTurnNebulaSparks = default;
        [SerializeField] private ParticleSystem drawTurnNebulaSparks = default;
        [SerializeField] private ParticleSystem playerTurnNebulaSparks = default;
        [SerializeField] private ParticleSystem enemyTurnNebulaSparks = default;

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI turnText = default;
        [SerializeField] private Canvas canvas = default;
        [SerializeField] private CanvasGroup canvasGroup = default;
        [SerializeField] private Image[] panelIconsImage = default;
        [SerializeField] private Image nebulaImage = default;

        #endregion Serialized Fields

        #region Fields

        private Coroutine alphaCoroutine;

        #endregion Fields

        #region Methods

        /// <summary>
        /// turnName is used only as the localization key for the text; the sprites and sparks come
        /// from the turn manager's current turn.
        /// </summary>
        public void OnTurnChange(string turnName)
        {
            PhasePanelAnimation(turnName, false);
        }

        public void OnShowBattleStartPanel()
        {
            var id = ReferenceSingleton<TurnManager>.Instance.AmbushBattle ? AMBUSH_BATTLE_ID : BATTLE_START_ID;
            PhasePanelAnimation(id, true);
        }


        /// <summary>
        /// When initializeBattle is true, the turn manager's ambush flag picks the ambush or battle
        /// start data; otherwise the current turn's data is used. Both local functions read id and
        /// initializeBattle when they run, which may be after the fade-out.
        /// </summary>
        private void PhasePanelAnimation(string id, bool initializeBattle)
        {
            void ChangePhasePanelData()
            {
                turnText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id));

                // All spark effects are turned off first, so at most one is on after the branch
                // below. A turn other than draw, player or enemy shows none.
                battleStartTurnNebulaSparks.gameObject.SetActive(false);
                drawTurnNebulaSparks.gameObject.SetActive(false);
                playerTurnNebulaSparks.gameObject.SetActive(false);
                enemyTurnNebulaSparks.gameObject.SetActive(false);

                TurnManager turnManager = ReferenceSingleton<TurnManager>.Instance;

                Sprite phasePanelNebulaSprite;
                Sprite[] phasePanelIconsSprite;
                Vector2[] phasePanelIconsSpritePositioning;
                if (initializeBattle)
                {
                    if (turnManager.AmbushBattle)
                    {
                        phasePanelNebulaSprite = turnPanelStatesDataAmbush.nebulaSprite;
                        phasePanelIconsSprite = turnPanelStatesDataAmbush.panelIconsSprite;
                        phasePanelIconsSpritePositioning = turnPanelStatesDataAmbush.panelIconsSpritePositioning;

                        enemyTurnNebulaSparks.gameObject.SetActive(true);
                    }
                    else
                    {
                        phasePanelNebulaSprite = turnPanelStatesDataBattleStart.nebulaSprite;
                        phasePanelIconsSprite = turnPanelStatesDataBattleStart.panelIconsSprite;
                        phasePanelIconsSpritePositioning = turnPanelStatesDataBattleStart.panelIconsSpritePositioning;

                        battleStartTurnNebulaSparks.gameObject.SetActive(true);
                    }
                }
                else
                {
                    TurnPanelStatesData turnPanelStatesData = turnManager.CurrentTurn.TurnPanelStatesData;
                    phasePanelNebulaSprite = turnPanelStatesData.nebulaSprite;
                    phasePanelIconsSprite = turnPanelStatesData.panelIconsSprite;
                    phasePanelIconsSpritePositioning = turnPanelStatesData.panelIconsSpritePositioning;

                    if (turnManager.CurrentTurn == turnManager.DrawTurn)
                    {
                        drawTurnNebulaSparks.gameObject.SetActive(true);
                    }
                    else if (turnManager.CurrentTurn == turnManager.PlayerTurn)
                    {
                        playerTurnNebulaSparks.gameObject.SetActive(true);
                    }
                    else if (turnManager.CurrentTurn == turnManager.EnemyTurn)
                    {
                        enemyTurnNebulaSparks.gameObject.SetActive(true);
                    }
                }

                nebulaImage.sprite = phasePanelNebulaSprite;
                // The loop runs over the panel images, so each state's data must hold at least
                // that many sprites and positions.
                for (var i = 0; i < panelIconsImage.Length; i++)
                {
                    panelIconsImage[i].sprite = phasePanelIconsSprite[i];
                    panelIconsImage[i].rectTransform.localPosition = phasePanelIconsSpritePositioning[i];
                }
            }

            void EnterPhasePanelAnimation()
            {
                ChangePhasePanelData();

                alphaCoroutine = StartCoroutine(canvasGroup.FadeCanvasGroupCoroutine(
                        fadeDuration,
                        1,
                        fadeCurve,
                        () => canvas.enabled = false));
            }

            // Enabled before any fade; in this class, only the completion callback of the fade-in
            // disables it.
            canvas.enabled = true;

            // Stops the earlier fade so that two coroutines never drive the same alpha at once.
            if (alphaCoroutine != null)
            {
                StopCoroutine(alphaCoroutine);
            }

            // Any alpha above zero means a banner is still showing. For example, a turn change at
            // alpha 0.6 fades to 0 in 0.3 s and then sets the new data and fades in. At alpha 0,
            // the data is set at once.
            if (canvasGroup.alpha > 0)
            {
                alphaCoroutine = StartCoroutine(canvasGroup.FadeCanvasGroupCoroutine(
                        0.3f,
                        0,
                        () => EnterPhasePanelAnimation()));
            }
            else
            {
                ChangePhasePanelData();

                alphaCoroutine = StartCoroutine(canvasGroup.FadeCanvasGroupCoroutine(
                        fadeDuration,
                        1,
                        fadeCurve,
                        () => canvas.enabled = false));
            }
        }

        #endregion Methods
    }

    /// <summary>
    /// Data for one banner state: icon sprites and their local positions, matched by index to the
    /// panel images, plus one nebula sprite.
    /// </summary>
    [System.Serializable]
    public class TurnPanelStatesData
    {
        #region Fields

        public Sprite[] panelIconsSprite;
        public Vector2[] panelIconsSpritePositioning;
        public Sprite nebulaSprite;

        #endregion Fields
    }
}
