/*
 * Chooses between two effect actions based on the player's current corruption. At exactly 6 it
 * casts the hourglass mastery action with the incoming amount. Otherwise it casts the
 * sands-of-time action with the fixed serialized amount and ignores the incoming one.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CrypticHourglassAction", menuName = "Data/Battle/Battle Actions/Sothis/CrypticHourglass Action")]
    public class CrypticHourglassAction : BattleAction
    {
        [Header("Effect")]
        [SerializeField] protected DefaultEffectAction hourglassMasteryAction;
        public DefaultEffectAction HourglassMasteryAction { get => hourglassMasteryAction; }
        [SerializeField] protected DefaultEffectAction sandsOfTimeAction;
        public DefaultEffectAction SandsOfTimeAction { get => sandsOfTimeAction; }
        [SerializeField] private int sandsOfTimeAmount;
        public int SandsOfTimeAmount { get => sandsOfTimeAmount; }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // Only an exact match counts, so corruption of 5 or 7 both take the sands-of-time
            // branch. The CorruptionStats component is read from the player object on every cast.
            if (ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<CorruptionStats>().CurrentCorruption == 6)
            {
                hourglassMasteryAction.CastTargetAmount(target, amount, source);
            }
            else
            {
                sandsOfTimeAction.CastTargetAmount(target, sandsOfTimeAmount, source);
            }
        }
    }
}
