/*
 * Blocks interaction, adds the amount to the run's gold through ModifyGold, then returns to the
 * choose-action state after three frames.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using NaughtyAttributes;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "GainStarShardsAction", menuName = "Data/Battle/Battle Actions/GainStarShardsAction")]
    public class GainStarShardsAction : BattleAction
    {
        public override void CastAmount(int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();

            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.ModifyGold(amount);

            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
        }
    }
}
