/*
 * Extends the dice pool panel so a debug user can add any die to the bag. Initialize fills the
 * inherited dice list once, from unlocked dice or from every die for the current and any
 * character, then redraws and fades in the panel on each call. OnDiceChosen adds one copy to the
 * dice pool and can also spawn a 3D die.
 */
using Astrea.BattleActions;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class GainDiceDebugPanel : DicePoolPanel
    {
        [Header("Character Level Debug")]
        [SerializeField] private bool spawnDiceDebugPanel;
        /// <summary>
        /// Only shown in the inspector, and only used, when spawnDiceDebugPanel is set.
        /// </summary>
        [NaughtyAttributes.ShowIf(nameof(spawnDiceDebugPanel))][SerializeField] private InvokeAction invokeAction;
        [Header("Character Level Debug")]
        [SerializeField] private bool dontPickLockedDice;

        [Header("Assets")]
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;

        private bool isInit;

        /// <summary>
        /// Hides the base Initialize with new, so a call made through a DicePoolPanel reference
        /// does not run this version.
        /// </summary>
        public new void Initialize()
        {
            gameObject.SetActive(true);

            // The dice list is filled on the first call only; later calls just redraw the existing
            // list.
            if (!isInit)
            {
                isInit = true;
                if (dontPickLockedDice)
                {
                    dices.AddRange(dicesRewardsListsList.GetAllUnlockedDiceAnyCharacter());
                    dices.AddRange(dicesRewardsListsList.GetAllUnlockedDiceCurrentCharacter());
                }
                else
                {
                    dices.AddRange(dicesRewardsListsList.GetDiceRewardsList(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter).GetAllDice());
                    dices.AddRange(dicesRewardsListsList.GetDiceRewardsList(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AnyCharacter).GetAllDice());
                }
            }

            InitializePanel();
            PopulateDicePreviews();
            fadeCanvasGroup.Fade(true);
        }

        public void OnDiceChosen(Dice dice)
        {
            if (spawnDiceDebugPanel)
            {
                // Spawns one 3D die in the scene in addition to adding it to the bag.
                invokeAction.Spawn3DDice(dice, 1);
            }

            Debug.Log("Dice Added to Bag:" + dice.name);
            ReferenceSingleton<AssetsReference>.Instance.DicePool.IncreaseDiceAmount(dice, 1, false, true, false, default(Vector2));
        }
    }
}
