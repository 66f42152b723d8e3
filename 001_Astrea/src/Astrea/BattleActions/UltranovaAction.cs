/*
 * Battle action that forwards area casts to its PurifyAction with the same targets, amount and
 * source; other cast kinds keep BattleAction's own behavior.
 */
namespace Astrea.BattleActions
{
    using System.Collections.Generic;
    using UnityEngine;

    [CreateAssetMenu(fileName = "UltranovaAction", menuName = "Data/Battle/Battle Actions/Orion/Ultranova Action")]
    public class UltranovaAction : BattleAction
    {
        [SerializeField] PurifyAction purifyAction;

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            purifyAction.AreaCastTargetAmount(targets, amount, source);
        }
    }
}
