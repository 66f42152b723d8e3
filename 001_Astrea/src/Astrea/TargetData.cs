/*
 * Inspector data holding up to three optional localization IDs for a target: name, effect, and
 * purify/corrupt.
 */
using UnityEngine;
using NaughtyAttributes;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "TargetData", menuName = "Data/Battle/Battle Actions/TargetData")]
    public class TargetData : ScriptableObject
    {
        /// <summary>
        /// Each bool only decides whether the paired ID field is visible in the inspector through
        /// ShowIf.
        /// </summary>
        [Header("Name")]
        [SerializeField]
        private bool enableTargetNameID;
        [SerializeField]
        [ShowIf("enableTargetNameID")]
        private string targetNameID;
        [Header("Effect")]
        [SerializeField]
        private bool enableTargetEffectID;
        [SerializeField]
        [ShowIf("enableTargetEffectID")]
        private string targetEffectID;
        [Header("Purify Corrupt")]
        [SerializeField]
        private bool enableTargetCorruptPurifyID;
        [SerializeField]
        [ShowIf("enableTargetCorruptPurifyID")]
        private string targetCorruptPurifyID;

        /// <summary>
        /// Only the name flag is exposed. The effect and purify/corrupt IDs are returned even when
        /// their flags are off.
        /// </summary>
        public bool EnableTargetNameID => enableTargetNameID;
        public string TargetNameID => targetNameID;
        public string TargetEffectID => targetEffectID;
        public string TargetCorruptPurifyID => targetCorruptPurifyID;
    }
}
