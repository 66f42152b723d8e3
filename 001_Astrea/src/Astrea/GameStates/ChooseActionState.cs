/*
 * Sets up the player's action-choosing phase each time the state starts. It clears the just-played
 * marks on dice in the draw pool and discard, resets the time scale, and then decides whether the
 * turn goes on. In a corruption-source battle that was already purged, or when no corrupted
 * animals are active, it raises OnNoCorruptionOnPlayersHand with false and asks the
 * GameStateManager to enter the end-player-turn state. Otherwise, one frame later, it raises that
 * event with whether nothing must be used, unless the SpicyLollipopOmenAction delegate exists and
 * returns true. corruptionSourcePurged is set by OnCorruptionSourcePurged and cleared by OnReset
 * or once it has been consumed.
 */
using UnityEngine;
using GalreNia.Variables;
using GalreNia.Events;
using GalreNia;
using NaughtyAttributes;
using Astrea.RunModifiers;
using Astrea.CorruptedAnimals;
using Astrea.BattleActions;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "ChooseActionState", menuName = "Data/Battle/Game States/Choose Action State")]
    public class ChooseActionState : GameState
    {
        [Header("Spcefic Variables")]
        [SerializeField] private CurrentCompanions currentCompanions = null;
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes = null;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = null;

        [SerializeField] private MapHandler mapHandler = null;
        [SerializeField] private ZoomableInstanceReference endTurnButtonZoomableInstanceReference = null;

        public ZoomableInstanceReference EndTurnButtonZoomableInstanceReference { get { return endTurnButtonZoomableInstanceReference; } }

        [Header("Events")]
        [SerializeField] private BoolEvent OnNoCorruptionOnPlayersHand = null;

        /// <summary>
        /// Set by OnCorruptionSourcePurged and read by OnStartState, which clears it again after
        /// ending the turn. NonSerialized keeps it out of the saved asset data.
        /// </summary>
        [System.NonSerialized] private bool corruptionSourcePurged;


        /// <summary>
        /// Written only through SetEndTurnAvailable and read through EndTurnAvailable.
        /// ShowNonSerializedField still shows it in the inspector.
        /// </summary>
        [System.NonSerialized, ShowNonSerializedField] private bool endTurnAvailable;

        public bool EndTurnAvailable { get { return endTurnAvailable; } }

        public void SetEndTurnAvailable(bool value)
        {
            endTurnAvailable = value;
        }

        public void OnReset()
        {
            corruptionSourcePurged = false;
        }

        public void OnCorruptionSourcePurged()
        {
            corruptionSourcePurged = true;
        }

        public override void OnStartState()
        {
            base.OnStartState();
            Debug.Log("ChooseActionState OnStartState");
            // Both dice collections lose their just-played marks before any of the branch checks
            // below run.
            ReferenceSingleton<AssetsReference>.Instance.DrawPool.ResetAllDiceJustPlayed();
            ReferenceSingleton<AssetsReference>.Instance.Discard.ResetAllDiceJustPlayed();
            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();
            // A corruption-source battle takes precedence over the active-animal count, so the
            // count is never checked in that case.
            if (mapHandler.CorruptionSourceBattle)
            {

                if (!corruptionSourcePurged)
                {
                    Debug.Log("ChooseActionState corruptionSourcePurged false");
                    // Deferred by one frame through the CoroutineHandler, so the must-use check
                    // reads the hand, companions and runes as they stand after that frame.
                    InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                    {
                        // When the omen delegate is set, it is called first, and a true result
                        // suppresses the event. The event is raised only when the delegate returns
                        // false or is absent.
                        if (ReferenceSingleton<MiscOmensHandler>.Instance.SpicyLollipopOmenAction != null)
                        {
                            if (!ReferenceSingleton<MiscOmensHandler>.Instance.SpicyLollipopOmenAction())
                            {
                                // Raised with the negated must-use result. For example, when no
                                // die, companion or rune must be used, IsAnyMustUseDice returns
                                // false and the event carries true.
                                OnNoCorruptionOnPlayersHand.Raise(!IsAnyMustUseDice());
                            }
                        }
                        else
                        {
                            OnNoCorruptionOnPlayersHand.Raise(!IsAnyMustUseDice());
                        }
                    },false);
                }
                else
                {
                    Debug.Log("ChooseActionState corruptionSourcePurged true");
                    // Cleared here so that one purge affects only this single start of the state.
                    corruptionSourcePurged = false;
                    OnNoCorruptionOnPlayersHand.Raise(false);
                    // Ends the turn at once, because the source is already purged.
                    ReferenceSingleton<GameStateManager>.Instance.TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled();
                }

            }
            else if (currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
            {
                // Same deferred omen check and event as the corruption-source branch above.
                Debug.Log("ChooseActionState activeEnemies > 0");

     

                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                {
                    if (ReferenceSingleton<MiscOmensHandler>.Instance.SpicyLollipopOmenAction != null)
                    {
                        if (!ReferenceSingleton<MiscOmensHandler>.Instance.SpicyLollipopOmenAction())
                        {
                            OnNoCorruptionOnPlayersHand.Raise(!IsAnyMustUseDice());
                        }
                    }
                    else
                    {
                        OnNoCorruptionOnPlayersHand.Raise(!IsAnyMustUseDice());
                    }
                }, false);

            }
            else
            {
                // Not a corruption-source battle and zero active corrupted animals, so the turn is
                // ended immediately with the event set to false.
                OnNoCorruptionOnPlayersHand.Raise(false);
                ReferenceSingleton<GameStateManager>.Instance.TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled();
            }
        }

        /// <summary>
        /// Returns false outright while the PerpetualClock omen action is set, the GoddessTrickery
        /// run modifier is active, or IsAphoticInstinctActiveAndWithNoDoom holds. Otherwise it
        /// returns true if the hand dice, the companions or the runes report anything that must be
        /// used.
        /// </summary>
        bool IsAnyMustUseDice()
        {
            if(ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.PerpetualClockOmenAction !=null || ReferenceSingleton<RunModifiersManager>.Instance.GoddessTrickeryRunModifierActive || currentCorruptedAnimals.IsAphoticInstinctActiveAndWithNoDoom())
            {
                return false;
            }
            return ReferenceSingleton<PlayerDiceHandHolder>.Instance.IsAnyMustUseDice() || currentCompanions.IsAnyMustUseDice() || playerCurrentRunes.IsAnyMustUseAction();
        }
    }
}
