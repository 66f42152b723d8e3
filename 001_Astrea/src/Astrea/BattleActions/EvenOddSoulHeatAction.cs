/*
 * Casts one of two battle actions chosen by whether a soul heat counter is even or odd. The
 * counter is taken from SoulHeat or from EvilSoulHeat, depending on isEvilSoulHeatBased. Both cast
 * entry points branch on parity, may add one soul heat, and then call ResetSoulHeat, which, when
 * resetSoulHeatAfterUse is set, schedules a reset of the matching counter seven frames later.
 */
using Astrea.BattleActions;
using Astrea.GameElements;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EvenOddSoulHeatAction", menuName = "Data/Battle/Battle Actions/Sothis/EvenOddSoulHeat Action")]
    public class EvenOddSoulHeatAction : BattleAction
    {
        [Header("Actions")]
        [SerializeField] BattleAction evenAction;
        [SerializeField] BattleAction oddAction;

        [Header("Soul Heat")]
        [SerializeField] protected bool resetSoulHeatAfterUse;
        /// <summary>
        /// Hidden in the inspector for evil-based setups, yet still used by the ModifySoulHeat
        /// calls in both cast methods.
        /// </summary>
        [SerializeField, HideIf("isEvilSoulHeatBased")] protected SoulHeat soulHeat;

        [Header("Custom Cast Amount")]
        [SerializeField] bool enableCustomEvenCastAmount;
        [SerializeField, ShowIf("enableCustomEvenCastAmount")] int customEvenCastAmount;
        [SerializeField] bool enableCustomOddCastAmount;
        [SerializeField, ShowIf("enableCustomOddCastAmount")] int customOddCastAmount;

        [Header("Evil Soul Heat")]
        [SerializeField] bool isEvilSoulHeatBased;
        [SerializeField, ShowIf("isEvilSoulHeatBased")] EvilSoulHeat evilSoulHeat;

        [Header("Sandshaping")]
        [SerializeField] bool sandshapingIncreaseSoulHeat;

        [Header("Eclipse Blast")]
        [SerializeField] bool eclipseBlast;
        [SerializeField, ShowIf("eclipseBlast")] bool eclipseBlastCorruptionIncreaseSoulHeat;

        public BattleAction EvenAction => evenAction;
        public BattleAction OddAction => oddAction;
        public bool IsEvilSoulHeatBased => isEvilSoulHeatBased;
        public bool SandshapingIncreaseSoulHeat => sandshapingIncreaseSoulHeat;
        public bool EclipseBlast => eclipseBlast;
        public bool EclipseBlastCorruptionIncreaseSoulHeat => eclipseBlastCorruptionIncreaseSoulHeat;

        /// <summary>
        /// Zero counts as even, so a fresh counter selects evenAction.
        /// </summary>
        public int Counter
        {
            get
            {
                if (!isEvilSoulHeatBased)
                {
                    return soulHeat.SoulHeatCounter;
                }
                else
                {
                    return evilSoulHeat.EvilSoulHeatCounter;
                }
            }
        }

        /// <summary>
        /// Passes the given amount through; the custom cast amounts are not used here. The even
        /// branch adds soul heat only with eclipseBlastCorruptionIncreaseSoulHeat, the odd branch
        /// only with sandshapingIncreaseSoulHeat.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (Counter % 2 == 0)
            {
                evenAction.CastTargetAmount(target, amount, source);

                if (eclipseBlastCorruptionIncreaseSoulHeat)
                {
                    soulHeat.ModifySoulHeat(1);
                }
            }
            else
            {
                oddAction.CastTargetAmount(target, amount, source);

                if (sandshapingIncreaseSoulHeat)
                {
                    soulHeat.ModifySoulHeat(1);
                }
            }

            ResetSoulHeat();
        }

        /// <summary>
        /// Custom amounts replace the action's own cast amount when enabled. Unlike
        /// CastTargetAmount, the even branch here adds no soul heat.
        /// </summary>
        public override void Cast(GameObject source)
        {
            if (Counter % 2 == 0)
            {
                if (enableCustomEvenCastAmount)
                {
                    evenAction.CastAmount(customEvenCastAmount, source);
                }
                else
                {
                    evenAction.Cast(source);
                }
            }
            else
            {
                if (enableCustomOddCastAmount)
                {
                    oddAction.CastAmount(customOddCastAmount, source);
                }
                else
                {
                    oddAction.Cast(source);
                }

                if (sandshapingIncreaseSoulHeat)
                {
                    soulHeat.ModifySoulHeat(1);
                }
            }

            ResetSoulHeat();
        }

        void ResetSoulHeat()
        {
            if (resetSoulHeatAfterUse)
            {
                // Deferred by seven frames through the coroutine handler, so any soul heat added
                // above applies first and is then wiped by the reset.
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 7, () =>
                {
                    if (isEvilSoulHeatBased)
                    {
                        evilSoulHeat.ResetSoulHeat();
                    }
                    else
                    {
                        soulHeat.ResetSoulHeat();
                    }
                });
            }
        }
    }
}
