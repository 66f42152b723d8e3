/*
 * Draws dice from the player's bag and discard pools, chosen by one of several
 * inspector-configured modes: a random tier from a list, a single tier, a named die, a die type,
 * magnetized dice, the discard only, or a plain draw through DiceDrawingHandler.
 * CheckConditionToBeCasted reports whether the chosen mode has anything to draw. CastAmount and
 * Cast pick the mode with an if/else chain, so only the first set flag applies. They feed the
 * shared DrawSpecificDice logic, which splits the request between bag and discard, lowers pool
 * counts and hands the dice to DiceDrawingHandler. A check on the player being immobilized can
 * abort the draw and return to the choose-action state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using NaughtyAttributes;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "Draw", menuName = "Data/Battle/Battle Actions/Tactical Actions/Draw Action")]
    public class DrawAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField] private PlayerDiceInventoryData diceBag;
        [SerializeField] private PlayerDiceInventoryData discard;
        /// <summary>
        /// The mode flags are mutually exclusive in practice. CastAmount checks random tier, tier,
        /// named die, die type, then discard. Cast checks random tier, tier, named die, magnetized,
        /// then discard.
        /// </summary>
        [SerializeField] private bool drawSpecificTier;
        [ShowIf("drawSpecificTier"), SerializeField] private DiceTier diceSpecificTier;
        [SerializeField] private bool drawSpecificTierRandom;
        [ShowIf("drawSpecificTierRandom"), SerializeField] private DiceTier[] diceSpecificTiers;
        [SerializeField] private bool drawSpecificDice;
        [ShowIf("drawSpecificDice"), SerializeField] private string specificDiceName;
        [SerializeField] private bool drawSpecificDiceType;
        [ShowIf("drawSpecificDiceType"), SerializeField] private string specificDiceTypeName;
        [SerializeField] private bool drawBasedOnEffect;
        [ShowIf("drawBasedOnEffect"), SerializeField] private Effect effect;
        /// <summary>
        /// Scales the effect's stack count into dice drawn; see GetDrawAmountBasedOnEffect.
        /// </summary>
        [ShowIf("drawBasedOnEffect"), SerializeField] private float drawAmountBasedOnEffectMultiplier;
        [ShowIf("drawBasedOnEffect"), SerializeField] private int decreaseEffectAmount;
        [ShowIf("drawBasedOnEffect"), SerializeField] private int drawBasedOnEffectBaseDrawAmount;
        /// <summary>
        /// drawUntilHandIsFull and drawBasedOnEffect only set the amount in Cast; CastAmount uses
        /// the amount passed in.
        /// </summary>
        [SerializeField] private bool drawUntilHandIsFull;
        [SerializeField] private bool drawMagnitezedDice;
        [SerializeField] private bool drawDiscard;
        [SerializeField] private bool extraAction;
        [ShowIf("extraAction"), SerializeField] private OmenLogicActionFace extraActionOmenLogicActionFace;

        [Header("Spectral Harvester")]
        [SerializeField] private bool spectralHarvesterDraw;

        [Header("Sages Card")]
        [SerializeField] private bool sagesCardDrawDraw;

        [Header("Debug")]
        [SerializeField, HorizontalLine(2, EColor.Black)]
        protected bool verbose;

        public DiceTier DiceSpecificTier { get { return diceSpecificTier; } }

        /// <summary>
        /// Number of effect stacks per drawn die. A multiplier of 0.5 gives 2, and 0.3 gives
        /// ceil(3.33) = 4.
        /// </summary>
        public int DrawAmountBasedOnEffectDivider { get { return Mathf.CeilToInt(1f / drawAmountBasedOnEffectMultiplier); } }

        public int DecreaseEffectAmount { get { return decreaseEffectAmount; } }

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // An effect-based draw that would yield 0 dice is never castable, whatever the pools
            // contain.
            if (drawBasedOnEffect && GetDrawAmountBasedOnEffect() == 0)
            {
                return false;
            }

            // Castable as soon as any listed tier has at least one die in either pool; an empty
            // tier list gives false.
            if (drawSpecificTierRandom)
            {
                for (int i = 0; i < diceSpecificTiers.Length; i++)
                {
                    var newDiceBagDices = diceBag.GetAllDiceFromSpecificTier(diceSpecificTiers[i]);
                    var newDiceDiscardDices = discard.GetAllDiceFromSpecificTier(diceSpecificTiers[i]);

                    if (newDiceBagDices.Count > 0 || newDiceDiscardDices.Count > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
            else if (drawSpecificTier)
            {
                var newDiceBagDices = diceBag.GetAllDiceFromSpecificTier(diceSpecificTier);
                var newDiceDiscardDices = discard.GetAllDiceFromSpecificTier(diceSpecificTier);

                return newDiceBagDices.Count > 0 || newDiceDiscardDices.Count > 0;
            }
            else if (drawSpecificDice)
            {
                var newDiceBagDices = diceBag.GetSpecificDice(specificDiceName);
                var newDiceDiscardDices = discard.GetSpecificDice(specificDiceName);

                return newDiceBagDices.Count > 0 || newDiceDiscardDices.Count > 0;
            }
            else if (drawSpecificDiceType)
            {
                var newDiceBagDices = diceBag.GetSpecificDiceType(specificDiceTypeName);
                var newDiceDiscardDices = discard.GetSpecificDiceType(specificDiceTypeName);

                return newDiceBagDices.Count > 0 || newDiceDiscardDices.Count > 0;
            }
            else if (drawDiscard)
            {
                return discard.GetDicesAmount() > 0;
            }
            else
            {
                // The default mode only needs any die in either pool.
                return diceBag.GetDicesAmount() > 0 || discard.GetDicesAmount() > 0;
            }
        }
        /// <summary>
        /// Floors stacks × multiplier, then adds the base amount. For example, 5 stacks × 0.5 =
        /// 2.5, floored to 2, plus a base of 1 gives 3.
        /// </summary>
        public int GetDrawAmountBasedOnEffect()
        {
            return Mathf.FloorToInt(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActiveGetAmount(effect) * drawAmountBasedOnEffectMultiplier) + drawBasedOnEffectBaseDrawAmount;
        }
        public override void CastAmount(int amount, GameObject source = null)
        {
            if (CheckImmobilized(source))
            {
                return;
            }

            // When nothing can be drawn, control goes back to the choose-action state after three
            // frames instead of attempting a draw.
            if (!CheckConditionToBeCasted(false, DiceOwnerEnum.PLAYER))
            {
                ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
                return;
            }

            if (drawSpecificTierRandom)
            {
                // Tiers are tried in shuffled order and the first with any die in either pool is
                // used, even if it cannot fill the whole amount.
                List<DiceTier> shuffledTiers = diceSpecificTiers.DuplicateAsList();
                shuffledTiers.Shuffle(true);

                for (int i = 0; i < shuffledTiers.Count; i++)
                {
                    var newDiceBagDices = diceBag.GetAllDiceFromSpecificTier(shuffledTiers[i]);
                    var newDiceDiscardDices = discard.GetAllDiceFromSpecificTier(shuffledTiers[i]);

                    if (newDiceBagDices.Count > 0 || newDiceDiscardDices.Count > 0)
                    {
                        DrawSpecificDiceTier(amount, shuffledTiers[i], source);
                        break;
                    }
                }
            }
            else if (drawSpecificTier)
            {
                DrawSpecificDiceTier(amount, diceSpecificTier, source);
            }
            else if (drawSpecificDice)
            {
                DrawSpecificDice(amount, source);
            }
            else if(drawSpecificDiceType)
            {
                DrawSpecificDiceType(amount, source);
            }
            else if (drawDiscard)
            {
                DrawFromDiscard(amount, source);
            }
            else
            {
                ReferenceSingleton<DiceDrawingHandler>.Instance.DrawActionCast(amount);
            }

            DebugExtensions.DebugLogIfVerbose("DRAW ACTION: Drawing " + amount.ToString() + " dice", verbose);
        }
        /// <summary>
        /// Returns true only for a player source while the player is immobilized; in that case it
        /// has already queued the return to the choose-action state. Non-player sources are never
        /// blocked.
        /// </summary>
        private bool CheckImmobilized(GameObject source)
        {
            if(!ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                return false;
            }

            if (ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerImmobilized(true))
            {
                ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
                return true;
            }
            return false;
        }

        public override void Cast(GameObject source)
        {
            if (CheckImmobilized(source))
            {
                return;
            }

            // Stays 0 unless one of the two amount flags below is set.
            int drawAmount = 0;

            if (drawUntilHandIsFull)
            {
                // Fills the gap to the hand limit; for example, a limit of 7 with 5 dice in hand
                // draws 2.
                drawAmount = ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.HandLimit - ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount();
            }
            else if (drawBasedOnEffect)
            {
                drawAmount = GetDrawAmountBasedOnEffect();

                // The stacks are decreased after the draw amount is computed, so the amount uses
                // the stack count before the decrease.
                if(decreaseEffectAmount > 0)
                {
                    ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActiveAndDecreaseEffect(effect,decreaseEffectAmount);
                }
            }

            if (drawSpecificTierRandom)
            {
                List<DiceTier> shuffledTiers = diceSpecificTiers.DuplicateAsList();
                shuffledTiers.Shuffle(true);

                for (int i = 0; i < shuffledTiers.Count; i++)
                {
                    var newDiceBagDices = diceBag.GetAllDiceFromSpecificTier(shuffledTiers[i]);
                    var newDiceDiscardDices = discard.GetAllDiceFromSpecificTier(shuffledTiers[i]);

                    if (newDiceBagDices.Count > 0 || newDiceDiscardDices.Count > 0)
                    {
                        DrawSpecificDiceTier(drawAmount, shuffledTiers[i], source);
                        break;
                    }
                }
            }
            else if (drawSpecificTier)
            {
                DrawSpecificDiceTier(drawAmount, diceSpecificTier, source);
            }
            else if (drawSpecificDice)
            {
                DrawSpecificDice(drawAmount, source);
            }
            else if(drawMagnitezedDice)
            {
                DrawAllMagnetizedDice(source);
            }
            else if(drawDiscard)
            {
                DrawFromDiscard(drawAmount, source);
            }
            else
            {
                ReferenceSingleton<DiceDrawingHandler>.Instance.DrawActionCast(drawAmount);
            }

            DebugExtensions.DebugLogIfVerbose("DRAW ACTION: Drawing " + drawAmount.ToString() + " dice", verbose);
        }
        private void DrawSpecificDiceTier(int amount, DiceTier diceTier, GameObject source)
        {
            DrawSpecificDice(amount, diceBag.GetAllDiceFromSpecificTier(diceTier), 
                discard.GetAllDiceFromSpecificTier(diceTier), source);
        }

        private void DrawSpecificDice(int amount, GameObject source)
        {
            DrawSpecificDice(amount, diceBag.GetSpecificDice(specificDiceName), discard.GetSpecificDice(specificDiceName), source);
        }

        private void DrawSpecificDiceType(int amount, GameObject source)
        {
            DrawSpecificDice(amount, diceBag.GetSpecificDiceType(specificDiceTypeName), discard.GetSpecificDiceType(specificDiceTypeName), source);
        }

        private void DrawAllMagnetizedDice(GameObject source)
        {
            // With int.MaxValue the bag can never satisfy the amount. DrawSpecificDice therefore
            // takes every matching bag die plus every matching discard die, or every discard die
            // when the bag has none. The subtraction cannot overflow because the count is
            // non-negative.
            int amount = int.MaxValue;

            DrawSpecificDice(amount, diceBag.GetAllMagnetizedDice(), discard.GetAllMagnetizedDice(), source);
        }

        /// <summary>
        /// Prefers the bag, tops up from the discard, and caps at what both hold. For example, a
        /// request for 3 with 1 in the bag and 5 in the discard takes the bag die plus 2 from the
        /// discard. With only 1 in the discard, 2 dice are drawn in total. With both pools empty,
        /// nothing is drawn and the choose-action state is set.
        /// </summary>
        private void DrawSpecificDice(int amount, List<Dice> diceBagDice, List<Dice> discardDice, GameObject source)
        {
            if (CheckImmobilized(source))
            {
                return;
            }

            List<Dice> newDiceBagDices = diceBagDice;

            if (newDiceBagDices.Count > 0)
            {
                if (newDiceBagDices.Count >= amount)
                {
                    DrawSpecificDiceFromDrawPool(newDiceBagDices, amount);
                    return;
                }
                else
                {
                    List<Dice> newDiceDiscardDices = discardDice;

                    if (newDiceDiscardDices.Count > 0)
                    {
                        // The bag's matches are all taken, so only the shortfall is drawn from the
                        // discard.
                        int diceToPickRemaining = amount - newDiceBagDices.Count;

                        if (newDiceDiscardDices.Count >= diceToPickRemaining)
                        {
                            DrawSpecificDiceFromBothPools(newDiceBagDices, newDiceDiscardDices, diceToPickRemaining);
                            return;
                        }
                        else
                        {
                            diceToPickRemaining = newDiceDiscardDices.Count;
                            DrawSpecificDiceFromBothPools(newDiceBagDices, newDiceDiscardDices, diceToPickRemaining);
                            return;
                        }
                    }
                    else
                    {
                        // With no discard matches, the draw is shortened to what the bag holds.
                        amount = newDiceBagDices.Count;
                        DrawSpecificDiceFromDrawPool(newDiceBagDices, amount);
                        return;
                    }
                }
            }
            else
            {
                List<Dice> newDiceDiscardDices = discardDice;

                if (newDiceDiscardDices.Count > 0)
                {
                    if (newDiceDiscardDices.Count >= amount)
                    {
                        DrawSpecificDiceFromDiscard(newDiceDiscardDices, amount);
                        return;
                    }
                    else
                    {
                        amount = newDiceDiscardDices.Count;
                        DrawSpecificDiceFromDiscard(newDiceDiscardDices, amount);
                        return;
                    }
                }
                else
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetChooseActionState();
                    return;
                }
            }
        }

        /// <summary>
        /// Each drawn die lowers its bag count by one before the handler receives the list flagged
        /// as not from the discard.
        /// </summary>
        private void DrawSpecificDiceFromDrawPool(List<Dice> dice, int amount)
        {
            List<Dice> drawnDice = dice.PopRandom(amount);

            for (int j = 0; j < drawnDice.Count; j++)
            {
                diceBag.DecreaseDiceAmount(drawnDice[j], 1);
            }
            ReferenceSingleton<DiceDrawingHandler>.Instance.DrawSpecificDiceFromSinglePool(drawnDice, false);
        }

        private void DrawSpecificDiceFromDiscard(List<Dice> dice, int amount)
        {
            List<Dice> drawnDice = dice.PopRandom(amount);

            for (int j = 0; j < drawnDice.Count; j++)
            {
                discard.DecreaseDiceAmount(drawnDice[j], 1);
            }

            ReferenceSingleton<DiceDrawingHandler>.Instance.DrawSpecificDiceFromSinglePool(drawnDice, true);
        }

        /// <summary>
        /// Builds a parallel flag list in which fromDiscard[i] tells whether allDices[i] came from
        /// the discard. For example, 2 bag dice and 1 discard die give [false, false, true]. Every
        /// bag die in the list is consumed; only the requested number come from the discard.
        /// </summary>
        private void DrawSpecificDiceFromBothPools(List<Dice> dice, List<Dice> diceFromDiscard, int diceToPickRemainingAmount)
        {
            List<Dice> allDices = new List<Dice>();
            List<bool> fromDiscard = new List<bool>();
            for (int i = 0; i < dice.Count; i++)
            {
                fromDiscard.Add(false);
            }
            allDices.AddRange(dice);
            for (int j = 0; j < dice.Count; j++)
            {
                diceBag.DecreaseDiceAmount(dice[j], 1);
            }
            for (int i = 0; i < diceToPickRemainingAmount; i++)
            {
                fromDiscard.Add(true);
            }
            var diceDiscard = diceFromDiscard.PickRandom(diceToPickRemainingAmount);
            allDices.AddRange(diceDiscard);
            for (int j = 0; j < diceDiscard.Count; j++)
            {
                discard.DecreaseDiceAmount(diceDiscard[j], 1);
            }
            ReferenceSingleton<DiceDrawingHandler>.Instance.DrawSpecificDiceFromMoreThanOnePool(allDices, fromDiscard);
        }

        /// <summary>
        /// Picks up to amount dice from the whole discard, lowers each one's discard count, and
        /// hands them to the handler flagged as from the discard.
        /// </summary>
        private void DrawFromDiscard(int amount, GameObject source)
        {
            if (CheckImmobilized(source))
            {
                return;
            }

            List<Dice> drawnDice = discard.GetAllDices().Duplicate().PickRandom(amount);

            for (int j = 0; j < drawnDice.Count; j++)
            {
                discard.DecreaseDiceAmount(drawnDice[j], 1);
            }

            ReferenceSingleton<DiceDrawingHandler>.Instance.DrawSpecificDiceFromSinglePool(drawnDice, true);
        }
    }
}
