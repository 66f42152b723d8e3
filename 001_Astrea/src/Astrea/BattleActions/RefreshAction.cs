/*
 * Enters the no-interaction state, raises OnResetUsedRunes, then asks to return to choose-action
 * after three frames. Because of this order, listeners that reset used runes run while input is
 * blocked.
 */
using GalreNia.Events;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "RefreshAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Refresh Action")]
    public class RefreshAction : BattleAction {

        [Header("Action Specifics")]
        [SerializeField] private VoidEvent OnResetUsedRunes;

        public VoidEvent OnResetUsedRunesPublic => OnResetUsedRunes;

        public override void Cast(GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
            OnResetUsedRunes.Raise();
            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
        }
    }
}
