/*
 * Purify action whose counter is the number of dissolveLife actions the player dice hand holds,
 * plus one, so a hand with none still counts 1.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "DeathritePurifyAction", menuName = "Data/Battle/Battle Actions/Moonie/DeathritePurify Action")]
    public class DeathritePurifyAction : PurifyCounterBasedAction
    {
        [SerializeField] BattleAction dissolveLife;

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return (ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetAmountOfActions(dissolveLife) + 1);
        }
    }
}
