/*
 * Prepares the compendium when the game stats screen opens. Awake turns every compendium canvas on
 * so the dice, blessings and sentinels canvases can initialize while rendering. One frame later,
 * the sub-canvases, this canvas and the panel's canvas are disabled again and the dice preview is
 * hidden.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    public class CompendiumCanvas : MonoBehaviour
    {
        [SerializeField] private Canvas compendiumCanvasCanvas;

        [SerializeField] private GameObject compendiumPanel;

        [SerializeField] private Canvas[] compendiumItemsCanvasToDisable;

        [SerializeField] private DiceCanvas diceCanvas;
        [SerializeField] private BlessingsCanvas blessingsCanvas;
        [SerializeField] private SentinelsCanvas sentinelsCanvas;

        /// <summary>
        /// Canvases are forced on here because OnInitializeGameStatsAndCompendium expects them
        /// enabled during the first setup pass.
        /// </summary>
        void Awake()
        {
            compendiumCanvasCanvas.enabled = true;
            compendiumPanel.SetActive(true);
            compendiumPanel.GetComponent<Canvas>().enabled = true;
        }

        public void OnInitializeGameStatsAndCompendium()
        {
            diceCanvas.Initialize();
            blessingsCanvas.Initialize();
            sentinelsCanvas.Initialize();

            // Waits one frame on the shared coroutine handler rather than on this object, then
            // hides everything that was built.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance,
                () =>
                {
                    for (int i = 0; i < compendiumItemsCanvasToDisable.Length; i++)
                        compendiumItemsCanvasToDisable[i].enabled = false;

                    compendiumCanvasCanvas.enabled = false;

                    diceCanvas.HideDicePreview();

                    compendiumPanel.GetComponent<Canvas>().enabled = false;
                }, false);
        }
    }
}
