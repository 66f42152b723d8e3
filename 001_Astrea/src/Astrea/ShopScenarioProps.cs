/*
 * Sets up the shop scenery and the shopkeepers' entrance and exit. Initialize shows either the
 * regular props or the Astrea's Heart props. In regular areas it picks sprites indexed by the
 * current area. Unless reward animations are disabled, it starts the entry dialogues and, outside
 * the Heart, the antiquarian's climb out of the hole. Closing plays the exit dialogues, waits a
 * location-dependent delay and switches the game to the map state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using FMODUnity;
using DG.Tweening;

namespace Astrea
{
    public class ShopScenarioProps : RewardsProp
    {
        [Header("Go To Map Delay")]
        [SerializeField] private float nonAstreasHeartDelayToGoToMap;
        [SerializeField] private float astreasHeartDelayToGoToMap;
        [Header("Hole Sprites")]
        [SerializeField] private Sprite[] holeSprites;
        [SerializeField] private Sprite[] holeRopeSprites;
        [SerializeField] private Sprite[] holeMaskSprites;
        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler;
        [Header("Components")]
        [SerializeField] private SpriteRenderer shopScenarioPropsSpriteRenderer;
        [SerializeField] private SpriteRenderer holeSpriteRenderer;
        [SerializeField] private SpriteRenderer holeRopeSpriteRenderer;
        [SerializeField] private SpriteMask holeMaskSpriteMask;
        [SerializeField] private GameObject nonLevelFourScenarioProps;
        [SerializeField] private GameObject levelFourScenarioProps;
        [Header("Antiquarian Components")]
        [SerializeField] private Transform antiquarianTransform;
        [SerializeField] private Transform antiquarianFinalPosition;
        [SerializeField] private Transform antiquarianStartPosition;
        [SerializeField] private DOTweenAnimation comingOutOfHoleDoTweenAnimation;
        [SerializeField] private StudioEventEmitter comingOutOfHoleStudioEventEmitter;
        [SerializeField] private DialogueCaller comingOutOfHoleDialogueCaller;
        [SerializeField] private DialogueCaller antiquarianExitShopDialogueCaller;
        [SerializeField] private DialogueCaller antiquarianEnterShopLevel4DialogueCaller;
        [SerializeField] private DialogueCaller antiquarianExitShopLevel4DialogueCaller;
        [Header("Saiph Components")]
        [SerializeField] private DialogueCaller saiphEnterShopDialogueCaller;
        [SerializeField] private DialogueCaller saiphExitShopDialogueCaller;
        [SerializeField] private DialogueCaller saiphEnterShopLevel4DialogueCaller;
        [SerializeField] private DialogueCaller saiphExitShopLevel4DialogueCaller;
        [SerializeField] private float comingOutOfHoleStudioEventEmitterDelay = 0.4f;

        public void Initialize(Sprite shopScenarioPropsSprite)
        {
            int currentAreaIndex = mapHandler.CurrentAreaIndex;
            // Exactly one of the two prop groups is active at a time.
            nonLevelFourScenarioProps.SetActive(!mapHandler.IsOnAstreasHeart);
            levelFourScenarioProps.SetActive(mapHandler.IsOnAstreasHeart);
            if (!mapHandler.IsOnAstreasHeart)
            {
                shopScenarioPropsSpriteRenderer.sprite = shopScenarioPropsSprite;
                // For example, area index 2 uses the third sprite from each of the three arrays.
                holeSpriteRenderer.sprite = holeSprites[currentAreaIndex];
                holeRopeSpriteRenderer.sprite = holeRopeSprites[currentAreaIndex];
                holeMaskSpriteMask.sprite = holeMaskSprites[currentAreaIndex];
            }
            
            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                if (mapHandler.IsOnAstreasHeart)
                {
                    saiphEnterShopLevel4DialogueCaller.ShowDialogueBoxCheckDelay();
                    antiquarianEnterShopLevel4DialogueCaller.ShowDialogueBoxCheckDelay();
                }
                else
                {
                saiphEnterShopDialogueCaller.ShowDialogueBoxCheckDelay();
                // The antiquarian is moved to the hole first, so the restarted tween plays from
                // the start position.
                antiquarianTransform.position = antiquarianStartPosition.position;
                    // The tween restart is deferred by one frame. The sound then follows after
                    // comingOutOfHoleStudioEventEmitterDelay, which is 0.4 seconds by default.
                    InvokeAlternatives.InvokeAfterFrame(this, () =>
                    {
                        comingOutOfHoleDoTweenAnimation.DORestart();

                        InvokeAlternatives.Invoke(this, comingOutOfHoleStudioEventEmitterDelay, () =>
                        {
                            comingOutOfHoleStudioEventEmitter.Play();
                        });
                    }, false);
                }
            }
            else
            {
                // With animations disabled, no dialogue plays and the antiquarian appears directly
                // at its final position.
                antiquarianTransform.position = antiquarianFinalPosition.position;
            }
        }

        /// <summary>
        /// Shows the hole dialogue; it is public so it can be called when the coming-out animation
        /// ends.
        /// </summary>
        public void ComingOutOfHoleAnimationEnded() => comingOutOfHoleDialogueCaller.ShowDialogueBoxCheckDelay();

        public void OnCloseShopButtonPressed()
        {
            StartCoroutine(OnCloseShopButtonPressedCoroutine());
        }

        private IEnumerator OnCloseShopButtonPressedCoroutine()
        {
            // With animations disabled, nothing yields, so the coroutine switches to the map state
            // within the same StartCoroutine call.
            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                if (mapHandler.IsOnAstreasHeart)
                {
                    saiphExitShopLevel4DialogueCaller.ShowDialogueBoxCheckDelay();
                    antiquarianExitShopLevel4DialogueCaller.ShowDialogueBoxCheckDelay();

                    yield return new WaitForSeconds(astreasHeartDelayToGoToMap);    
                }
                else
                {
                    saiphExitShopDialogueCaller.ShowDialogueBoxCheckDelay();
                    antiquarianExitShopDialogueCaller.ShowDialogueBoxCheckDelay();

                    yield return new WaitForSeconds(nonAstreasHeartDelayToGoToMap);
                }
            }

            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.MapState);
        }
    }
}
