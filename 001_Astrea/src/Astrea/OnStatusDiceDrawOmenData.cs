/*
 * An omen that reacts to drawn dice. It registers an action on the misc handler that takes the
 * drawn list, and each drawn die of the configured tier calls ActivateOmen once. With the counter
 * enabled, feedback plays when the matching dice will bring the counter to TriggerAmount, and
 * blinking starts when one step remains. Without the counter, feedback plays once if any die
 * matched. Unless counters are kept between battles, the instance is also added to the restart
 * list.
 */
using System;
using System.Collections.Generic;
using GalreNia.Utils;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnStatusDiceDrawOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/OnStatusDiceDraw Omen Data")]
    public class OnStatusDiceDrawOmenData : OmenData
    {
        [Header("OnStartOfTurn Omen")]
        [SerializeField] DiceTier diceTier;
        
        Action<List<Dice>> omenAction;
        OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = EnableOmenCounter ? OmenWithCounterAction(omenInstance) : OmenNoCounterAction(omenInstance);
            
            ReferenceSingleton<MiscOmensHandler>.Instance.OnStatusDiceDrawnOmenActions.Add(omenAction);
            
            if (!KeepOmenCounterBetweenBattles)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Add(omenInstance);
                this.omenInstance = omenInstance;
            }
        }

        Action<List<Dice>> OmenWithCounterAction(OmenInstance omenInstance)
        {
            return (diceList) =>
            {
                // Matches are counted before the activation loop so that feedback is decided once,
                // from the counter value before this draw.
                var totalStatusDice = 0;
                for (int i = 0; i < diceList.Count; i++)
                {
                    if (IsStatusDice(diceList[i]))
                    {
                        totalStatusDice++;
                    }
                }
                // The test uses >=. With counter 1, two matching dice, and TriggerAmount 3, 1 + 2
                // >= 3 holds, so feedback plays once before the loop.
                if (OmenWillTrigger(totalStatusDice))
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    omenInstance.StopBlinkingFeedback();
                }
                for (int i = 0; i < diceList.Count; i++)
                {
                    if (IsStatusDice(diceList[i]))
                    {
                        // There is one activation and one counter update per matching die, so two
                        // matching dice in one draw activate twice.
                        ActivateOmen();
                        omenInstance.UpdateOmenCounter();
                    }
                }
                // Blinking starts only if the counter ends exactly one step short after all
                // activations.
                if (OmenAboutToTrigger())
                {
                    omenInstance.PlayBlinkingFeedback();
                }
            };
        }
        
        bool OmenWillTrigger(int statusDiceAmount)
        {
            return counter + statusDiceAmount >= TriggerAmount;
        }
        
        bool OmenAboutToTrigger()
        {
            return counter == TriggerAmount - 1;
        }

        Action<List<Dice>> OmenNoCounterAction(OmenInstance omenInstance)
        {
            return (diceList) =>
            {
                // This flag only decides whether feedback plays, and it plays once however many
                // dice match.
                bool activateOmen = false;
                for (int i = 0; i < diceList.Count; i++)
                {
                    if (IsStatusDice(diceList[i]))
                    {
                        activateOmen = true;
                    }
                }
                if (activateOmen)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                }

                // Each matching die still activates separately, so the activation count equals the
                // number of matching dice.
                for (int i = 0; i < diceList.Count; i++)
                {
                    if (IsStatusDice(diceList[i]))
                    {
                        ActivateOmen();
                    }
                }
            };
        }
        bool IsStatusDice(Dice dice)
        {
            return dice.DiceTier == diceTier;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.OnStatusDiceDrawnOmenActions.Remove(omenAction);
            // This mirrors Initialize: the instance is removed from the restart list only if it
            // was added.
            if (!KeepOmenCounterBetweenBattles)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Remove(omenInstance);
                omenInstance = null;
            }
        }
    }
}
