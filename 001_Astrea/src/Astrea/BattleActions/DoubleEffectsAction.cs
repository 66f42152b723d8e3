/*
 * Doubles any listed effects already active on a target by adding each one's current amount again,
 * with optional fallback, fortify and screen-shake extras. CastTarget chooses between an immediate
 * pass, wrapped in no-interaction and choose-action states, and a coroutine queued on the actions
 * queue state that waits vfxDelay after each effect's VFX before applying it. CastTargetAmount
 * only stores its amount for the fortify effect and then runs CastTarget. Both passes walk
 * actionDoubleEffects in order and handle each entry independently.
 */
using System.Collections;
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DoubleEffectsAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/Double Effect Action")]
    public class DoubleEffectsAction : BattleAction
    {
        [Header("Effects")]
        [SerializeField] private Effect[] actionDoubleEffects;


        /// <summary>
        /// When on, an entry with no active amount casts nothingToDoubleEffectAction instead; when
        /// off, such entries are skipped.
        /// </summary>
        [SerializeField] private bool enableNothingToDoubleEffectAction;
        [SerializeField, ShowIf(nameof(enableNothingToDoubleEffectAction))] private DefaultEffectAction nothingToDoubleEffectAction;
        public DefaultEffectAction NothingToDoubleEffectAction { get { return nothingToDoubleEffectAction; } }

        /// <summary>
        /// Fixed amount passed to the fallback action, independent of the amount given to
        /// CastTargetAmount.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableNothingToDoubleEffectAction))] private int nothingToDoubleEffectActionAmount;
        public int NothingToDoubleEffectActionAmount { get { return nothingToDoubleEffectActionAmount; } }

        [SerializeField] private bool playerTarget;
        public bool PlayerTarget { get { return playerTarget; } }

        [SerializeField] private bool enemyTarget;
        public bool EnemyTarget { get { return enemyTarget; } }

        [SerializeField] private bool fortify;
        public bool Fortify { get { return fortify; } }

        [SerializeField, ShowIf(nameof(fortify))] private Effect fortifyEffect;

        /// <summary>
        /// Not serialized; holds the amount from the latest CastTargetAmount call. A direct
        /// CastTarget call fortifies with whatever value was stored last, because the field keeps
        /// its value on the asset between casts.
        /// </summary>
        private int fortifyAmount;

        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay;
        [SerializeField, ShowIf(nameof(enableVFXDelay))] private float vfxDelay;

        [SerializeField] private bool enableScreenShake;
        [SerializeField, ShowIf(nameof(enableScreenShake))] private FloatFloatEvent OnScreenShake;
        [SerializeField, ShowIf(nameof(enableScreenShake))] private float screenShakePower = 0.2f;
        [SerializeField, ShowIf(nameof(enableScreenShake))] private float screenShakeDuration = 0.2f;
        [SerializeField] private bool disableGainingEffectVFXAndSFX;

        public override void CastTarget(GameObject target, GameObject source)
        {
            // The delayed path needs both global VFX and enableVFXDelay; otherwise every entry is
            // handled in the same frame.
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && enableVFXDelay)
            {
                // The coroutine runs inside the actions queue state, so this path does not enter
                // the no-interaction or choose-action states itself.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastTargetVFXDelay(target, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();

                UnitEffects unitEffects = target.GetComponent<UnitEffects>();

                // Each listed effect is checked, and each active entry gains its own current
                // amount.
                for (int i = 0; i < actionDoubleEffects.Length; i++)
                {
                    // Example: a target with 3 of an effect gets AddEffect(effect, 3); an amount
                    // of 0 goes to the fallback branch instead.
                    int effectAmount = unitEffects.IsEffectActiveGetAmount(actionDoubleEffects[i]);

                    if (effectAmount > 0)
                    {
                        var vfxEnabled = IsVFXEnabled();

                        if (vfxEnabled)
                        {
                            PlaySFX();
                        }

                        SpawnVFX(GetVFXOwnerPosition(target), 4f);

                        if (disableGainingEffectVFXAndSFX)
                        {
                            // With VFX on, this action's own SFX and VFX stand in for the gain
                            // feedback, so that feedback is suppressed; with VFX off it is kept.
                            unitEffects.AddEffect(actionDoubleEffects[i], effectAmount, gainingEffectVFXAndSFX: !vfxEnabled);
                        }
                        else
                        {
                            unitEffects.AddEffect(actionDoubleEffects[i], effectAmount);
                        }

                        // Fortify is added once per entry handled, in both the active and the
                        // fallback branch, so two active entries add fortifyEffect twice.
                        if (fortify)
                        {
                            unitEffects.AddEffect(fortifyEffect, fortifyAmount);
                        }

                        if (enableScreenShake)
                        {
                            OnScreenShake.Raise(screenShakePower, screenShakeDuration);
                        }
                    }
                    else if (enableNothingToDoubleEffectAction)
                    {
                        // The fallback runs once per inactive entry and, as a DefaultEffectAction
                        // cast, makes its own no-interaction and choose-action state calls inside
                        // this loop.
                        nothingToDoubleEffectAction.CastTargetAmount(target, nothingToDoubleEffectActionAmount, source);

                        if (fortify)
                        {
                            unitEffects.AddEffect(fortifyEffect, fortifyAmount);
                        }
                    }
                }

                // Requested only after every entry has been handled, with a three-frame wait.
                ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
            }
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            fortifyAmount = amount;

            CastTarget(target, source);
        }

        private IEnumerator CastTargetVFXDelay(GameObject target, GameObject source)
        {
            UnitEffects unitEffects = target.GetComponent<UnitEffects>();

            for (int i = 0; i < actionDoubleEffects.Length; i++)
            {
                int effectAmount = unitEffects.IsEffectActiveGetAmount(actionDoubleEffects[i]);

                if (effectAmount > 0)
                {
                    var vfxEnabled = IsVFXEnabled();

                    if (vfxEnabled) { PlaySFX(); }
                    SpawnVFX(GetVFXOwnerPosition(target), 4f);

                    // The wait sits between the VFX and the effect gain of each active entry, so n
                    // active entries take n delays in total; inactive entries do not wait.
                    yield return new WaitForSeconds(vfxDelay);

                    if (disableGainingEffectVFXAndSFX)
                    {
                        unitEffects.AddEffect(actionDoubleEffects[i], effectAmount, gainingEffectVFXAndSFX: !vfxEnabled);
                    }
                    else
                    {
                        unitEffects.AddEffect(actionDoubleEffects[i], effectAmount);
                    }

                    if (fortify)
                    {
                        unitEffects.AddEffect(fortifyEffect, fortifyAmount);
                    }

                    if (enableScreenShake)
                    {
                        OnScreenShake.Raise(screenShakePower, screenShakeDuration);
                    }
                }
                else if (enableNothingToDoubleEffectAction)
                {
                    nothingToDoubleEffectAction.CastTargetAmount(target, nothingToDoubleEffectActionAmount, source);

                    if (fortify)
                    {
                        unitEffects.AddEffect(fortifyEffect, fortifyAmount);
                    }
                }
            }
        }
    }
}
