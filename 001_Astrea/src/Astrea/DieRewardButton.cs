/*
 * A die card's select button. On confirm, every card drops its outline, and only the selected card
 * marks its die as picked, stores its 3D die and raises that die for the panel to add to the pool.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Selects a die card; on confirm the selected card gives its die.
    /// </summary>
    [RequireComponent(typeof(DiceRewardInstance))]
    public class DieRewardButton : RewardButton
    {
        [Header("Events")]
        [SerializeField] private DiceEvent OnDiceRewardChosen;

        private DiceRewardInstance diceRewardInstance;

        protected override void Awake()
        {
            base.Awake();
            // RequireComponent ensures the DiceRewardInstance is there to cache.
            diceRewardInstance = GetComponent<DiceRewardInstance>();
        }

        public override void OnConfirmRewardButtonPressed()
        {
            SetOutlineBrightness(0);

            // Clearing selected first means a second confirm raises nothing.
            if (selected)
            {
                selected = false;
                diceRewardInstance.DiceChosen();
                OnDiceRewardChosen.Raise(diceRewardInstance.Dice);
            }
        }

        public void OnSkipRewardButtonPressed()
        {
            selected = false;
            SetOutlineBrightness(0);
        }
    }
}
