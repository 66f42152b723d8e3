/*
 * Tracks the player's dice in hand, works out how many dice to draw each turn, and answers count
 * queries over the player's dice. Hand state lives in two parallel lists, handDices (the scene
 * instances) and HandDicePreview (their Dice data), which are added to and removed from together.
 * The draw amount is a base value plus a stored modifier, then adjusted at query time by omens,
 * corrupted-animal auras and companion bonuses. The count queries pick their source list by game
 * state: in the reward or map state they read the whole DicePool, and in other states they read
 * the draw pool, the discard pile and the hand preview. Action value modifiers are kept at one
 * entry per interaction type and are reapplied to every hand die whenever one changes.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;
using NaughtyAttributes;
using GalreNia.Events;

namespace Astrea
{
    public class PlayerDiceHandHolder : ReferenceSingleton<PlayerDiceHandHolder>
    {
        /// <summary>
        /// Raised with the text "+N" each time the draw amount is recalculated.
        /// </summary>
        [Header("Events")]
        [SerializeField] private StringEvent OnUpdateDrawAmountText;

        /// <summary>
        /// Switches on the DebugLogIfVerbose messages written by the must-use hand checks.
        /// </summary>
        [Header("Debug")]
        [SerializeField] private bool verbose;

        /// <summary>
        /// Both properties look up AssetsReference on each access, so they always reflect the
        /// currently assigned collections.
        /// </summary>
        private CurrentCorruptedAnimals currentCorruptedAnimals => ReferenceSingleton<AssetsReference>.Instance.CurrentCorruptedAnimals;
        private CurrentCompanions currentCompanions => ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions;

        /// <summary>
        /// Parallel to HandDicePreview: AddDiceInstanceToHand and RemoveDiceFromHand change both
        /// lists together, and InitializeBattle clears both.
        /// </summary>
        public List<DiceInstance> handDices = new List<DiceInstance>();

        /// <summary>
        /// Dice data for the dice in hand, used by the count queries during battle instead of
        /// walking the instances.
        /// </summary>
        public List<Dice> HandDicePreview = new List<Dice>();

        /// <summary>
        /// Base draw amount, reset to the character's default by SetDefaultDrawDicesAmount and
        /// raised or lowered by UpdateDrawDicesAmount.
        /// </summary>
        [ShowNonSerializedField] private int drawDicesAmount;
        /// <summary>
        /// Accumulated extra draws, which may be negative, and reset to zero only by
        /// SetDefaultDrawDicesAmount.
        /// </summary>
        [ShowNonSerializedField] private int drawDicesAmountModifier;
        public int DefaultDrawDicesAmount => ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.DefaultDrawDiceAmount;
        /// <summary>
        /// When changed only through TogglePlayerActionValueModifier, holds at most one entry per
        /// BattleActionInteractionEnum.
        /// </summary>
        private List<ActionValueModifier> actionValueModifiers = new List<ActionValueModifier>();
        public List<ActionValueModifier> ActionValueModifiers => actionValueModifiers;

        public int GetDiceInHandAmount()
        {
            return handDices.Count;
        }

        public DiceInstance GetDiceInstanceFromHand(int index)
        {
            return handDices[index];
        }

        /// <summary>
        /// Counts hand dice whose currently shown action face is not marked NonForgeable. It reads
        /// the list through the singleton instance rather than through this object.
        /// </summary>
        public int GetDiceInHandAmountForgeable()
        {
            int amountDicesForgeable = 0;
            for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count; i++)
            {
                if(!ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices[i].ActionFace.BattleAction.NonForgeable)
                    amountDicesForgeable ++;
            }

            return amountDicesForgeable;
        }

        /// <summary>
        /// Same walk as the forgeable count, but it skips dice whose current face action is Locked.
        /// </summary>
        public int GetDiceInHandAmountNotLocked()
        {
            int amountDicesNotLocked = 0;
            for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count; i++)
            {
                if(!ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices[i].ActionFace.BattleAction.Locked)
                    amountDicesNotLocked ++;
            }

            return amountDicesNotLocked;
        }

        /// <summary>
        /// RemoveDiceFromHand later removes instance.Dice from the preview, so the two lists stay
        /// matched only when dice is the instance's own Dice.
        /// </summary>
        public void AddDiceInstanceToHand(DiceInstance instance, Dice dice)
        {
            handDices.Add(instance);
            HandDicePreview.Add(dice);
        }

        /// <summary>
        /// List.Remove drops only the first equal entry and does nothing if there is no match, so
        /// removing an instance that is not in hand leaves both lists unchanged.
        /// </summary>
        public void RemoveDiceFromHand(DiceInstance instance)
        {
            handDices.Remove(instance);
            HandDicePreview.Remove(instance.Dice);
        }

        /// <summary>
        /// Resets the draw amounts, empties the modifier list, runs the player's link-empower
        /// update, and then empties both hand lists so every count starts at zero.
        /// </summary>
        public void InitializeBattle()
        {
            SetDefaultDrawDicesAmount();
            actionValueModifiers.Clear();
            UpdateLinkEmpower();
            handDices.Clear();
            HandDicePreview.Clear();
        }

        private void UpdateLinkEmpower()
        {
            // Needs a PlayerEffects component on the battle's player object; GetComponent returns
            // null without one, and the call would then throw.
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().UpdateLinkEmpower();
        }


        /// <summary>
        /// Adds to the stored modifier. The amount is applied the next time the draw amount is
        /// computed, and the displayed text changes only then.
        /// </summary>
        public void ModifyDrawDicesAmountModifier(int amount)
        {
            drawDicesAmountModifier += amount;
        }

        //call this after the modifiers for the start of the turn omens are applied
        public int GetDrawDiceAmountWithOmensModifiers()
        {
            // The result is drawDicesAmount + drawDicesAmountModifier + omen draws − one per
            // active paralyzing aura + each companion's boost amount, floored at zero. For
            // example, base 5, modifier 1, omens 1, one aura and a companion bonus of 2 gives
            // 5+1+1−1+2 = 8, shown as "+8". Base 2 with modifier −4 gives max(−2, 0) = 0.
            int finalDrawDicesAmountModifier = 0;
            finalDrawDicesAmountModifier += ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.GetDrawAdditionalDieAmountOmens();
            finalDrawDicesAmountModifier += drawDicesAmountModifier;

            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                // The loop stops at the first null slot, so any animals listed after a null entry
                // are not counted.
                if (currentCorruptedAnimals.activeCorruptedAnimals[i] == null)
                    break;
                if (currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsParalyzingAuraActive())
                {
                    finalDrawDicesAmountModifier--;
                }
            }

            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                if (currentCompanions.ActiveCompanions[i] == null)
                    break;
                // The companion's returned amount is added as it is, with no clamp, so a negative
                // amount would lower the total.
                int companionBonus = currentCompanions.ActiveCompanions[i].GetComponent<CompanionEffects>().IsBoostLinkEffectActiveGetAmount();
                finalDrawDicesAmountModifier += companionBonus;
            }

            // The event fires on every call, including the description and refresh paths, and the
            // text always starts with "+", even when the amount is 0.
            OnUpdateDrawAmountText.Raise("+" + Mathf.Max(finalDrawDicesAmountModifier + drawDicesAmount, 0).ToString());
            return Mathf.Max(finalDrawDicesAmountModifier + drawDicesAmount, 0);
        }

        /// <summary>
        /// Runs the full calculation, so asking for a description also raises the draw-amount text
        /// event.
        /// </summary>
        public int GetDrawDicesAmountWithModifiersForDescription()
        {
            return GetDrawDiceAmountWithOmensModifiers();
        }

        public void SetDefaultDrawDicesAmount()
        {
            drawDicesAmount = DefaultDrawDicesAmount;
            drawDicesAmountModifier = 0;
        }

        /// <summary>
        /// With the default amount of 0 this only recalculates and refreshes the displayed text;
        /// the returned value is discarded.
        /// </summary>
        public void UpdateDrawDicesAmount(int amount = 0)
        {
            drawDicesAmount += amount;
    
            GetDrawDiceAmountWithOmensModifiers();
        }

        /// <summary>
        /// Counts dice whose name matches, ignoring case through ToLower on both sides. An exact
        /// match needs the whole name to be equal; otherwise a substring is enough, so "fire"
        /// matches both "Fire Die" and "Wildfire".
        /// </summary>
        public int GetDiceByNameAmount(string diceName, bool exactName)
        {
            List<Dice> diceList = new List<Dice>();
            // Outside battle (reward or map state) the full DicePool is counted. In any other
            // state, the draw pool, discard pile and hand preview are counted together.
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState ||
                ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.MapState)
            {
                diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.DicePool.GetAllDices());
            }
            else
            {
                diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.DrawPool.GetAllDices());
                diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.Discard.GetAllDices());
                for (int i = 0; i < HandDicePreview.Count; i++)
                {
                    diceList.Add(HandDicePreview[i]);
                }
            }
            

            int dieTypeAmount = 0;

            for (int i = 0; i < diceList.Count; i++)
            {
                Dice die = diceList[i];
                if (exactName)
                {
                    if (die.DiceName.ToLower() == diceName.ToLower())
                    {
                        dieTypeAmount += 1;
                    }
                }
                else
                {
                    if (die.DiceName.ToLower().Contains(diceName.ToLower()))
                    {
                        dieTypeAmount += 1;
                    }
                }
            }

            return dieTypeAmount;
        }

        /// <summary>
        /// onlyFromDicePool overrides everything and reads DicePool in any state. onlyFromHand
        /// matters only outside the reward and map states, where it skips the draw and discard
        /// piles.
        /// </summary>
        public Dictionary<string, int> GetDiceByTypeAmount(bool onlyFromHand, bool onlyFromDicePool = false)
        {
            List<Dice> diceList = new List<Dice>();
            if (!onlyFromDicePool)
            {
                if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState ||
               ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.MapState)
                {
                    diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.DicePool.GetAllDices());
                }
                else
                {
                    if (!onlyFromHand)
                    {
                        diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.DrawPool.GetAllDices());
                        diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.Discard.GetAllDices());
                    }

                    for (int i = 0; i < HandDicePreview.Count; i++)
                    {
                        diceList.Add(HandDicePreview[i]);
                    }
                }
            }
            else
            {
                diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.DicePool.GetAllDices());
            }

            // Counts are keyed by the tier asset's name. A tier whose name is not one of these ten
            // keys makes the increment throw KeyNotFoundException, and every listed key is
            // returned even when its count is zero.
            Dictionary<string, int> dieTypeAmount = new Dictionary<string, int>
            {
                { "Starter", 0 },
                { "Safe", 0 },
                { "Balanced", 0 },
                { "Risky", 0 },
                { "Epic", 0 },
                { "Enchantment", 0 },
                { "Purification", 0 },
                { "Tactical", 0 },
                { "Hex", 0 },
                { "Debug", 0 }
            };

            for (int i = 0; i < diceList.Count; i++)
            {
                Dice die = diceList[i];

                // Null entries are logged and skipped instead of stopping the count.
                if (die == null)
                {
                    Debug.Log("GetDiceByTypeAmount DIE NULL");
                    continue;
                }

                // Uses Unity object truthiness, so dice with no tier assigned (or a destroyed
                // tier) are left out of every bucket.
                if (die.DiceTier)
                    dieTypeAmount[die.DiceTier.name]++;
            }

            return dieTypeAmount;
        }

        /// <summary>
        /// Uses the same tier buckets as GetDiceByTypeAmount, but reads only HandDicePreview,
        /// whatever the game state.
        /// </summary>
        public Dictionary<string, int> GetDiceByTypeAmountOnlyFromHand()
        {
            List<Dice> diceList = new List<Dice>();

            for (int i = 0; i < HandDicePreview.Count; i++)
            {
                diceList.Add(HandDicePreview[i]);
            }


            Dictionary<string, int> dieTypeAmount = new Dictionary<string, int>
            {
                { "Starter", 0 },
                { "Safe", 0 },
                { "Balanced", 0 },
                { "Risky", 0 },
                { "Epic", 0 },
                { "Enchantment", 0 },
                { "Purification", 0 },
                { "Tactical", 0 },
                { "Hex", 0 },
                { "Debug", 0 }
            };

            for (int i = 0; i < diceList.Count; i++)
            {
                Dice die = diceList[i];

                if (die == null)
                {
                    Debug.Log("GetDiceByTypeAmountOnlyFromHand DIE NULL");
                    continue;
                }

                if (die.DiceTier)
                    dieTypeAmount[die.DiceTier.name]++;
            }

            return dieTypeAmount;
        }

        //when opening the battle menu, we need this to calculate the amount of types outside of battle
        public List<Dice> GetAllNonHexDices()
        {
            // Gathers dice from the same state-dependent sources as the other queries, then
            // removes every die whose tier is the Hex tier asset, compared by reference.
            List<Dice> diceList = new List<Dice>();
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState ||
                ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.MapState)
            {
                diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.DicePool.GetAllDices());
            }
            else
            {
                diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.DrawPool.GetAllDices());
                diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.Discard.GetAllDices());
                for (int i = 0; i < HandDicePreview.Count; i++)
                {
                    diceList.Add(HandDicePreview[i]);
                }
            }

            diceList.RemoveAll(die => die.DiceTier == ReferenceSingleton<AssetsReference>.Instance.HexDieTier);
            return diceList;
        }

        /// <summary>
        /// Counts faces, not dice: a die with the given action on three faces adds 3. The source
        /// flags behave as in GetDiceByTypeAmount, and each face's action is compared to the
        /// argument with ==.
        /// </summary>
        public int GetAmountOfActions(BattleAction battleAction, bool onlyFromHand = false, bool onlyFromDicePool = false)
        {
            List<Dice> diceList = new List<Dice>();
            if (!onlyFromDicePool)
            {
                if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState ||
               ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.MapState)
                {
                    diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.DicePool.GetAllDices());
                }
                else
                {
                    if (!onlyFromHand)
                    {
                        diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.DrawPool.GetAllDices());
                        diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.Discard.GetAllDices());
                    }

                    for (int i = 0; i < HandDicePreview.Count; i++)
                    {
                        diceList.Add(HandDicePreview[i]);
                    }
                }
            }
            else
            {
                diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.DicePool.GetAllDices());
            }

            int actionAmount = 0;

            for (int i = 0; i < diceList.Count; i++)
            {
                Dice die = diceList[i];

                if (die == null)
                {
                    Debug.Log("GetDiceByTypeAmount DIE NULL");
                    continue;
                }

                for (int j = 0; j < die.GetDiceFaces(false).Length; j++)
                {
                    if (die.GetDiceFaces(false)[j].BattleAction == battleAction)
                        actionAmount++;
                }
            }

            return actionAmount;
        }

        public void TogglePlayerActionValueModifier(ActionValueModifier actionValueModifier)
        {
            // Works as an upsert keyed by interaction type. A new type stores the passed object
            // itself, while an existing type keeps its stored object and copies in only the
            // amount.
            ActionValueModifier actionValueModifierTemp = GetActionValueModifier(actionValueModifier.BattleActionInteractionEnum);

            if (actionValueModifierTemp == null)
            {
                actionValueModifiers.Add(actionValueModifier);
            }
            else
            {
                actionValueModifierTemp.ActionValueModifierAmount = actionValueModifier.ActionValueModifierAmount;
            }

            // After any change, every hand die receives the whole modifier list and then refreshes
            // its displayed face, so the shown values match the current modifiers.
            for (int i = 0; i < handDices.Count; i++)
            {
                handDices[i].Dice.ToggleActionValueModifier(actionValueModifiers);

                handDices[i].UpdateDiceFace(true);
            }
        }

        /// <summary>
        /// Linear search that returns the first entry with the given interaction type, or null when
        /// none exists.
        /// </summary>
        private ActionValueModifier GetActionValueModifier(BattleActionInteractionEnum battleActionInteractionEnum)
        {
            for (int i = 0; i < actionValueModifiers.Count; i++)
            {
                if (actionValueModifiers[i].BattleActionInteractionEnum == battleActionInteractionEnum)
                {
                    return actionValueModifiers[i];
                }
            }

            return null;
        }

        //this should be called on the beginning of the player turn, because sometimes the effect of bag action meat
        //(buff attack and defence actions) stays till the beginning of the player turn on the displayed text but
        //the mechanic ends at the end of the player turn
        public void UpdateActionValueModifier()
        {
           // Each stored modifier is passed back into Toggle, which finds itself and copies its
           // own amount, so the list keeps its size and the only effect is reapplying to hand
           // dice. This happens once per modifier, and with no modifiers the hand dice are not
           // refreshed at all.
           for (int i = 0; i < actionValueModifiers.Count; i++)
            {
                TogglePlayerActionValueModifier(actionValueModifiers[i]);
            }
        }

        /// <summary>
        /// corrupt = true looks for CorruptAction and false looks for PurifyAction. The second
        /// action is checked only when the face has EnableSecondAction set, and the method returns
        /// at the first hit.
        /// </summary>
        public bool IsAnyPurifyCorruptAction(bool corrupt)
        {

            for (int i = 0; i < handDices.Count; i++)
            {
                if (corrupt)
                {
                    if (handDices[i].ActionFace.BattleAction is CorruptAction)
                    {
                        return true;
                    }
                    else if (handDices[i].ActionFace.EnableSecondAction && handDices[i].ActionFace.SecondBattleAction as BattleAction is CorruptAction)
                    {
                        return true;
                    }
                }
                else
                {
                    if (handDices[i].ActionFace.BattleAction is PurifyAction)
                    {
                        return true;
                    }
                    else if (handDices[i].ActionFace.EnableSecondAction && handDices[i].ActionFace.SecondBattleAction as BattleAction is PurifyAction)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A die counts as must-use when its primary face action's data reports a mandatory
        /// interaction; the method returns on the first such die.
        /// </summary>
        public bool IsAnyMustUseDice()
        {
            for (int i = 0; i < handDices.Count; i++)
            {
                if (CheckIfHandContainsInteractions(handDices[i]) == true)
                {
                    DebugExtensions.DebugLogIfVerbose("Player hand has at least 1 must use action", verbose);
                    return true;
                }
            }
            DebugExtensions.DebugLogIfVerbose("Player hand has no must use action", verbose);
            return false;
        }

        /// <summary>
        /// Looks only at the primary BattleAction; a face's second action does not affect the
        /// result.
        /// </summary>
        private bool CheckIfHandContainsInteractions(DiceInstance diceInstance)
        {
            return diceInstance.ActionFace.BattleAction.BaseBattleActionData.HasMandatoryBattleActionInteractionEnum();
        }

        /// <summary>
        /// The inverse test: true as soon as one hand die has no mandatory interaction, and false
        /// for an empty hand.
        /// </summary>
        public bool IsAnyNonMustUseDice()
        {
            for (int i = 0; i < handDices.Count; i++)
            {
                if (CheckIfHandContainsInteractions(handDices[i]) == false)
                {
                    DebugExtensions.DebugLogIfVerbose("Player hand has at least 1 non must use action", verbose);
                    return true;
                }
            }

            DebugExtensions.DebugLogIfVerbose("Player hand has no non must use action", verbose);
            return false;
        }


        /// <summary>
        /// Stops as soon as a second non-mandatory die is found; an empty or one-die hand returns
        /// false.
        /// </summary>
        public bool IsAtLeastTwoNonMustUseDice()
        {
            int nonMandatoryDieAmount = 0;
            for (int i = 0; i < handDices.Count; i++)
            {
                if (!CheckIfHandContainsInteractions(handDices[i]))
                {
                    nonMandatoryDieAmount++;
                    if (nonMandatoryDieAmount == 2)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A die qualifies only when it has no mandatory interaction and its primary action passes
        /// CheckConditionToBeCasted for the player.
        /// </summary>
        public bool IsAnyPlayableNonMustUseActions()
        {
            bool isAnyPlayableNonMustUseActions = false;

            for (int i = 0; i < handDices.Count; i++)
            {
                BattleAction action = handDices[i].ActionFace.BattleAction;

                if (!CheckIfHandContainsInteractions(handDices[i]) && action.CheckConditionToBeCasted(true, DiceOwnerEnum.PLAYER))
                {
                    DebugExtensions.DebugLogIfVerbose("Player hand has at least 1 Playable Non Must Use use action", verbose);
                    isAnyPlayableNonMustUseActions = true;
                    break;
                }
            }

            if (!isAnyPlayableNonMustUseActions)
                DebugExtensions.DebugLogIfVerbose("Player hand has no Playable Non Must Use use action", verbose);

            return isAnyPlayableNonMustUseActions;
        }


        /// <summary>
        /// Counts hand dice whose tier is not the Hex tier asset and returns true once the count
        /// reaches two.
        /// </summary>
        public bool IsAtLeastTwoNonHexDice()
        {
            int nonMandatoryDieAmount = 0;
            for (int i = 0; i < handDices.Count; i++)
            {
                if (handDices[i].Dice.DiceTier != ReferenceSingleton<AssetsReference>.Instance.HexDieTier)
                {
                    nonMandatoryDieAmount++;
                    if (nonMandatoryDieAmount == 2)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks only the tier: any hand die outside the Hex tier returns true, without testing
        /// whether its action can be cast.
        /// </summary>
        public bool IsAnyPlayableNonHexActions()
        {
            for (int i = 0; i < handDices.Count; i++)
            {
                if (handDices[i].Dice.DiceTier != ReferenceSingleton<AssetsReference>.Instance.HexDieTier)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
