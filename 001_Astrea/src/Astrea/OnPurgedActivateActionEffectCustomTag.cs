/*
 * Describes a tag whose effect runs a battle action when an enemy is defeated. For blighted-soul
 * effects it adds a second line.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{

    [CreateAssetMenuAttribute(fileName = "OnPurgedActivateActionEffectCustomTag", menuName = "Data/Battle/Battle Actions/Tags/OnPurgedActivateActionEffectCustomTag", order = 0)]
    public class OnPurgedActivateActionEffectCustomTag : Tag
    {
        [SerializeField]
        private OnPurgedActivateActionEffect onPurgedActivateActionEffect;
        public override string GetTagDescription()
        {
            BattleAction action = onPurgedActivateActionEffect.BattleAction;

            // The when-defeated template receives the effect name and the action's text. That text
            // is built with amount -1 and starts with a lowercase letter.
            string toReturn = Smart.Format(localizationManager.GetLocalizedWhenEnemyDefeatedTagBase(), onPurgedActivateActionEffect.GetEffectName(),
                action.GetActionDescription(-1).LowercaseFirst());
            string blightedSoulText = "";
            // Only a BlightedSoul effect adds the extra line. Otherwise an empty string is
            // appended.
            if (onPurgedActivateActionEffect.BlightedSoul) 
            {
                blightedSoulText = "\n" + localizationManager.GetLocalizedAfterFirstCantSeeMeterTagBase(onPurgedActivateActionEffect.GetLocalizedDescriptionExternal(), onPurgedActivateActionEffect);
            }
            return toReturn + blightedSoulText;
        }
    }
}
