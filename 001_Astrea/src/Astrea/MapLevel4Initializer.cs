/*
 * Handles two corrupted-oracle map setup events. Each one hides the first fight's oracle sprites,
 * shows another sprite set, and gives every rapport mask layout element a matching minimum height.
 */
using UnityEngine;

namespace Astrea
{
    public class MapLevel4Initializer : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] fightOneOracleSprites;

        [SerializeField]
        private UnityEngine.UI.LayoutElement[] rapportMaskLayoutElements;

        [SerializeField]
        private GameObject[] fightTwoOracleSprites;

        [SerializeField]
        private float fightTwoOracleRapportMaskMinHeight;

        [SerializeField]
        private GameObject[] fightThreeOracleSprites;

        /// <summary>
        /// Minimum height used by the fight-six handler, together with fightThreeOracleSprites.
        /// </summary>
        [SerializeField]
        private float fightSixOracleRapportMaskMinHeight;

        public void OnSetupMapFightTwoCorruptedOracleEvent()
        {
            fightOneOracleSprites.SetActive(false);
            fightTwoOracleSprites.SetActive(true);
            for (int i = 0; i < rapportMaskLayoutElements.Length; i++)
            {
                rapportMaskLayoutElements[i].minHeight = fightTwoOracleRapportMaskMinHeight;
            }
        }

        /// <summary>
        /// The fight-six event shows fightThreeOracleSprites and applies
        /// fightSixOracleRapportMaskMinHeight to every mask element.
        /// </summary>
        public void OnSetupMapFightSixCorruptedOracleEvent()
        {
            fightOneOracleSprites.SetActive(false);
            fightThreeOracleSprites.SetActive(true);
            for (int i = 0; i < rapportMaskLayoutElements.Length; i++)
            {
                rapportMaskLayoutElements[i].minHeight = fightSixOracleRapportMaskMinHeight;
            }
        }
    }
}
