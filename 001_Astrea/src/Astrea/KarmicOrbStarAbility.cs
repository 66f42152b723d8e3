/*
 * A star ability that swaps its action and value for the crystallized memory omen's purify action
 * and amount while that omen is active. In evil-constellation mode it always keeps its own
 * battleAction and actionValue. Description, value and action follow the same three-way choice, so
 * they stay consistent. Activating and leaving the star notify the omen handler about the mirror
 * of thought omen, except in evil mode.
 */
using UnityEngine;
using UnityEngine.Localization;
using NaughtyAttributes;

using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "KarmicOrbStarAbility", menuName = "Data/Battle/Effects/Orion/KarmicOrb Star Ability")]
    public class KarmicOrbStarAbility : ActivateStarAbility
    {
        [Header("Debt Star Enhancer")]
        [SerializeField, HideIf("evilConstellation")] CrystallizedMemoryOmenData crystallizedMemoryOmenData;

        public override string GetLocalizedDescription()
        {
            return GetLocalizedDescriptionWithCastOrb(GetLocalizedDescriptionWithModifications());
        }

        private string GetLocalizedDescriptionWithModifications()
        {
            if (evilConstellation)
            {
                return battleAction.GetActionDescription(actionValue);
            }
            // The description also requires a battle scene before reading the omen handler;
            // outside battle it describes the plain action.
            if (GameScenesUtils.IsBattleScene() && ReferenceSingleton<OrionOmensHandler>.Instance.CrystallizedMemoryOmenActive)
            {
                return crystallizedMemoryOmenData.PurifyWithBadEffectAction.GetActionDescription(crystallizedMemoryOmenData.PurifyAmount);
            }
            else
            {
                return battleAction.GetActionDescription(actionValue);
            }
        }

        protected override int GetModifiedActionValue()
        {
            if (evilConstellation)
            {
                return actionValue;
            }
            // Must agree with GetBattleAction: the omen's purify amount goes with the omen's
            // purify action.
            if (ReferenceSingleton<OrionOmensHandler>.Instance.CrystallizedMemoryOmenActive)
            {
                return crystallizedMemoryOmenData.PurifyAmount;
            }
            else
            {
                return actionValue;
            }
        }

        protected override Astrea.BattleActions.BattleAction GetBattleAction()
        {
            if (evilConstellation)
            {
                return battleAction;
            }
            if (ReferenceSingleton<OrionOmensHandler>.Instance.CrystallizedMemoryOmenActive)
            {
                return crystallizedMemoryOmenData.PurifyWithBadEffectAction;
            }
            else
            {
                return battleAction;
            }
        }

        public override void OnActivateStarAbility()
        {
            if (!evilConstellation)
            {
                // The handler is notified before the base activation runs the ability.
                ReferenceSingleton<OrionOmensHandler>.Instance.OnActivateMirrorOfThoughtOmen();
            }
            base.OnActivateStarAbility();
        }

        /// <summary>
        /// This does not call a base implementation; outside evil mode it only notifies the handler
        /// that the orb is deactivating.
        /// </summary>
        public override void OnExitingStar()
        {
            if (!evilConstellation)
            {
                ReferenceSingleton<OrionOmensHandler>.Instance.OnDeactivatingKarmicOrbActivateMirrorOfThoughtOmen();
            }
        }
    }
}
