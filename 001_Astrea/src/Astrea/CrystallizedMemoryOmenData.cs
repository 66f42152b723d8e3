/*
 * Sets a crystallized-memory flag on OrionOmensHandler while the omen is held. It also exposes its
 * purify amount and purify action to code that reads that flag.
 */
using GalreNia.BaseClasses;
using Astrea;
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CrystallizedMemoryOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/CrystallizedMemory Omen Data")]
    public class CrystallizedMemoryOmenData : OmenData
    {
        [Header("Crystalyzed Memory Omen")]
        [SerializeField] int purifyAmount;
        [SerializeField] PurifyWithBadEffectAction purifyWithBadEffectAction;
        [SerializeField] KarmicOrbStarAbility karmicOrbStarAbility;
        public int PurifyAmount => purifyAmount;
        public PurifyWithBadEffectAction PurifyWithBadEffectAction => purifyWithBadEffectAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<OrionOmensHandler>.Instance.CrystallizedMemoryOmenActive = true;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<OrionOmensHandler>.Instance.CrystallizedMemoryOmenActive = false;
        }

        public override string OmenConvertedDescription()
        {
            // Fills the description with purifyAmount minus the karmic orb's ActionValue, and the
            // action's EffectAmount minus one; for example, purifyAmount 3, ActionValue 1 and
            // EffectAmount 2 give 2 and 1.
            return UnityEngine.Localization.SmartFormat.Smart.Format(base.OmenConvertedDescription(), purifyAmount - karmicOrbStarAbility.ActionValue, purifyWithBadEffectAction.EffectAmount - 1);
        }
    }
}
