/*
 * Destroys the chosen Hex-tier dice and purifies a target with the cast amount. The purify repeats
 * extra times when the first chosen die is the paralyzed hex die. Then it triggers the Moonlight
 * effect check and spawns a VFX on the player. Both the hand check and the per-die check compare
 * the die's tier with hexDiceTier.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MoonBathAction", menuName = "Data/Battle/Battle Actions/Moonie/MoonBath Action")]
    public class MoonBathAction : ChooseDiceAction
    {
        [Header("Moon Bath Specifics")]
        [SerializeField] private DiceTier hexDiceTier;
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private OmenLogic targetToPurifyLogic;
        [SerializeField] private PlayerDice paralyzedHexDie;
        /// <summary>
        /// The number of extra purify casts when the paralyzed hex die is spent: with 2, the purify
        /// fires 3 times in total.
        /// </summary>
        [SerializeField] private int paralyzedHexDieAdditionalTimes;

        [Header("Description")]
        [SerializeField] private Tag tagHexDie;

        [Header("Moonlight Effect")]
        [SerializeField] private Effect moonlightEffect;

        [Header("Debug")]
        [SerializeField][HorizontalLine(2f, EColor.Black)] protected bool verbose = false;

        public PurifyAction PurifyAction { get { return purifyAction; } }
        public PlayerDice ParalyzedHexDie {  get { return paralyzedHexDie; } }
        public int ParalyzedHexDieAdditionalTimes { get { return paralyzedHexDieAdditionalTimes; } }
        public Tag TagHexDie { get { return tagHexDie; } }

        /// <summary>
        /// Castable when any die in hand has the hex tier.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount(); i++)
            {
                DiceInstance diceInstance = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i);

                if (diceInstance.Dice.DiceTier == hexDiceTier)
                {
                    return true;
                }
            }

            return false;
        }

        public override bool CheckCondition(DiceInstance diceInstance)
        {
            return diceInstance.Dice.DiceTier == hexDiceTier;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // Only the first chosen die is compared, by dice name, and this happens before any die
            // leaves the hand.
            bool thisIsParalyzedHexDie = diceList.First().Dice.DiceName == paralyzedHexDie.DiceName;

            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];
                $"MOON BATH: Destroyed status dice {diceInstance.name}".DebugLogIfVerbose(verbose);
                // Each die is taken out of the hand before StoreDiceInstance is called on it.
                ReferenceSingleton<PlayerDiceHandHolder>.Instance.RemoveDiceFromHand(diceInstance);
                diceInstance.StoreDiceInstance();
            }

            PlaySFX();

            // Every purify activation uses the full cast amount, so amount 2 with 2 extra times
            // purifies 2 three times.
            targetToPurifyLogic.ActivateOmen(purifyAction, amount, null, source);
            if (thisIsParalyzedHexDie)
            {
                for (int i = 0; i < paralyzedHexDieAdditionalTimes; i++)
                {
                    targetToPurifyLogic.ActivateOmen(purifyAction, amount, null, source);
                }
            }

            // Runs the Moonlight effect's activation through IsEffectActiveWithActivation; its
            // result is not used.
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsEffectActiveWithActivation(moonlightEffect);
            

            SpawnVFXOnPlayerPosition(4f);
        }
    }
}
