/*
 * Applies relief to every area target, with the amount set to the player's active chanting plus
 * one, then gives the player one chanting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SearingRitualAction", menuName = "Data/Battle/Battle Actions/Sothis/SearingRitual Action")]
    public class SearingRitualAction : BattleAction
    {
        [Header("Searing Ritual")]
        [SerializeField] private ReliefDefaultEffectAction reliefDefaultEffectAction;
        public ReliefDefaultEffectAction ReliefDefaultEffectAction { get => reliefDefaultEffectAction; }
        [SerializeField] private DefaultEffectAction chantingAction;
        public DefaultEffectAction ChantingAction { get => chantingAction; }
        [SerializeField] private Effect chantingEffect;

        public int GetReliefAmount()
        {
            // With 2 chanting active, each target receives 3 relief.
            return ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsEffectActiveGetAmount(chantingEffect, false) + 1;
        }

        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            // Relief is cast before chanting is added, so the new chanting does not raise this
            // cast's relief. Through the relief action, a player source also gains one soul heat
            // for the whole area cast.
            reliefDefaultEffectAction.AreaCastTargetAmount(targets, GetReliefAmount(), source);
            chantingAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, 1, source);
        }
    }
}
