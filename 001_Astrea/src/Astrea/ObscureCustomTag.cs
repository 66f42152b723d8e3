/*
 * Builds the obscure tag text from the effect's external description and the effect itself.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "ObscureCustomTag", menuName = "Data/Battle/Battle Actions/Tags/ObscureCustomTag", order = 0)]
    public class ObscureCustomTag : Tag
    {
        [SerializeField]
        private ObscureEffect obscureEffect;
        public override string GetTagDescription()
        {
            return localizationManager.GetLocalizedAfterFirstCantSeeMeterTagBase(obscureEffect.GetLocalizedDescriptionExternal(),obscureEffect);

        }
    }
}
