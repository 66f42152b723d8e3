/*
 * Spreads a purify or corrupt amount over all current active units, in one of three modes set by
 * flags: the default on-defeat mode, radiantBomb and wave. Activation usually enqueues
 * AreaPurifyCorruptCoroutine on the actions queue. That coroutine reads and removes this effect's
 * live stack, waits for VFX, then corrupts or purifies each unit depending on corruptEffect. In
 * wave mode, Initialize and EffectIncreased fire the coroutine once the amount reaches the owner's
 * current corruption. The owner's WaveActivated flag blocks another trigger until the coroutine
 * clears it, and OptionalActivateEffect purifies immediately without the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using NaughtyAttributes;

using Astrea.BattleActions;

namespace Astrea
{
  //Used by Cellarius. EnemyWide
  [CreateAssetMenu(fileName = "AreaPurifyCorruptEffect", menuName = "Data/Battle/Effects/Area Purify Corrupt Effect")]
  public class AreaPurifyCorruptEffect : Effect
  {
    [Header("Units")]
    [SerializeField] private CurrentActiveUnits currentActiveUnits;
    [SerializeField] private bool corruptEffect; //PlayerWide - false, EnemyWide - true, we could call it, opposite effect. but there is a radiant bomb that is dinamic (not fixed on player 'or enemy'); so this is needed to determine which units use this.

    [SerializeField] private bool useSecondVFXOnActivation;

    [Header("VFX Animation")]
    [SerializeField] private float delayToVFX = 0.2f;
    [SerializeField] private float delayToDealCorruptPurify = 1f;

    [Header("Radiant Bomb")]
    [SerializeField] private bool radiantBomb;

    [Header("Wave")]
    [SerializeField] private bool wave;
    /// <summary>
    /// ShowIf only hides these in the inspector. The wave code paths read both, so they need values
    /// whenever wave is on.
    /// </summary>
    [SerializeField, ShowIf(nameof(wave))] private TriggerEffectAction waveCrasherAction;
    [SerializeField, ShowIf(nameof(wave))] private AchievementData waveBenderAchievementData;

    [Header("Battle Action for Purify Corrupt SFX")]
    [SerializeField] private Astrea.BattleActions.BattleAction battleAction;

    public bool RadiantBomb { get => radiantBomb; }
    public bool Wave { get => wave; }
    public Astrea.BattleActions.BattleAction BattleAction { get => battleAction; }

    public override string GetEffectDescription(int amount, GameObject effectOwner = null)
    {
      string description = "";
      // Three description shapes. Wave uses the action text trimmed by RemoveLast plus the
      // lose-all-effect phrase. The default mode uses the when-enemy-defeated template.
      // RadiantBomb uses this effect's own localized description.
      if (wave)
      {
        description = Smart.Format(GetLocalizedDescription(), battleAction.GetActionDescription(amount).RemoveLast(), localizationManager.GetLocalizedThenEnemyLoseAllEffect(this));
      }
      else
      {
        if (!radiantBomb)
          description = Smart.Format(localizationManager.GetLocalizedWhenEnemyDefeatedBase(), battleAction.GetActionDescription(amount));
        else
          description = Smart.Format(GetLocalizedDescription(), battleAction.GetActionDescription(amount));
      }
      return description + AppendedDescription();
    }

    public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
    {
      if (wave)
      {
        CheckWaveTrigger(effectAmount, effectOwner);
      }
    }

    public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
    {
      if (wave)
      {
        CheckWaveTrigger(effectAmount, effectOwner);
      }
    }

    /// <summary>
    /// With current corruption 12, an amount of 12 or more sets WaveActivated and enqueues the
    /// coroutine, while 11 does nothing. Once set, the flag stops further triggers until the
    /// coroutine resets it. The owner needs CorruptedAnimalEffects and CorruptionStats.
    /// </summary>
    public void CheckWaveTrigger(int effectAmount, GameObject effectOwner)
    {
      if (!effectOwner.GetComponent<CorruptedAnimalEffects>().WaveActivated)
      {
        float currentCorruption = effectOwner.GetComponent<CorruptionStats>().CurrentCorruption;
        if (effectAmount >= currentCorruption)
        {
          effectOwner.GetComponent<CorruptedAnimalEffects>().WaveActivated = true;
          EnqueueAreaPurifyCorruptCoroutine(effectAmount, effectOwner);
        }
      }
    }

    public override int ActivateEffect(int effectAmount, GameObject effectOwner)
    {
      // A wave already fired by the threshold check is not queued again. Every other case enqueues
      // the coroutine.
      if (wave && effectOwner.GetComponent<CorruptedAnimalEffects>().WaveActivated)
      {
        return effectAmount;
      }
      else
      {
        EnqueueAreaPurifyCorruptCoroutine(effectAmount, effectOwner);
        return effectAmount;
      }
    }

    private void EnqueueAreaPurifyCorruptCoroutine(int effectAmount, GameObject effectOwner)
    {
      GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
      gameStateManager.ActionsQueueState.EnqueueCompanionAndEnemyDefeatAction(AreaPurifyCorruptCoroutine(effectAmount, effectOwner));
      gameStateManager.SetState(gameStateManager.ActionsQueueState, false, false);
    }

    /// <summary>
    /// In wave mode this path purifies at once with no queue or delay. Other modes enqueue the same
    /// coroutine that ActivateEffect uses.
    /// </summary>
    public override int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
    {
      if (wave)
      {
        UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
        unitEffects.IsEffectActive(this, true, true);
        List<GameObject> units = currentActiveUnits.GetCurrentActiveUnits();

        int damageAmount = effectAmount;
        if (waveCrasherAction.UseHalfOfTheEffect)
        {
          // Rounds up when halving: 7 becomes ceil(3.5) = 4, and 1 stays 1.
          damageAmount = Mathf.CeilToInt(damageAmount / 2f);
        }

        if (useSecondVFXOnActivation)
        {
          if (IsSecondVFXEnabled())
          {
            SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 5f);
            PlayEffectActivationSFX();
          }
        }
        else
        {
          if (IsVFXEnabled())
          {
            SpawnVFX(GetVFXOwnerPosition(effectOwner), 5f);
            PlayEffectActivationSFX();
          }
        }

        for (int i = 0; i < units.Count; i++)
        {
          if (units[i] != null)
            units[i].GetComponent<CorruptionStats>().Purify(damageAmount);
        }
        if (battleAction != null)
        {
          battleAction.PlaySFX();
        }

        // The wave effect is reduced only when the wave crasher action asks for it, so otherwise
        // it stays active after firing.
        if (waveCrasherAction.DecreaseEffect)
        {
          unitEffects.IsEffectActiveAndDecreaseEffect(this, waveCrasherAction.DecreaseEffectAmount);
        }
      }
      else
      {
        GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
        gameStateManager.ActionsQueueState.EnqueueCompanionAndEnemyDefeatAction(AreaPurifyCorruptCoroutine(effectAmount, effectOwner));
        gameStateManager.SetState(gameStateManager.ActionsQueueState, false, false);
      }

      return effectAmount;
    }

    private IEnumerator AreaPurifyCorruptCoroutine(int effectAmount, GameObject effectOwner)
    {
      // A radiant bomb fires only if its companion owner is defeated or was just recycled.
      // Otherwise the coroutine only marks the effect active and ends. Radiant bomb owners need
      // CompanionCorruptionStats and CompanionEffects.
      bool cantActivateRadiantBomb = false;
      if (radiantBomb && !effectOwner.GetComponent<CompanionCorruptionStats>().IsDefeated() && !effectOwner.GetComponent<CompanionEffects>().JustRecycled)
      {
        cantActivateRadiantBomb = true;
      }

      UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
      unitEffects.IsEffectActive(this, true, true);

      if (!cantActivateRadiantBomb)
      {
        if (useSecondVFXOnActivation)
        {
          if (IsSecondVFXEnabled())
          {
            yield return new WaitForSeconds(delayToVFX);
            PlayEffectActivationSFX();
            SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 5f);
          }
        }
        else
        {
          if (IsVFXEnabled())
          {
            yield return new WaitForSeconds(delayToVFX);
            PlayEffectActivationSFX();
            SpawnVFX(GetVFXOwnerPosition(effectOwner), 5f);
          }
        }
        // The amount applied is the stack held now, not the argument passed in. It must be read
        // before RemoveEffect, because after removal the stack is gone.
        effectAmount = unitEffects.IsEffectActiveGetAmount(this, true);
        unitEffects.RemoveEffect(this);
        yield return new WaitForSeconds(delayToDealCorruptPurify);

        List<GameObject> units = currentActiveUnits.GetCurrentActiveUnits();
        for (int i = 0; i < units.Count; i++)
        {
          if (units[i] != null)
          {
            CorruptionStats unitCorruptionStats = units[i].GetComponent<CorruptionStats>();
            if (corruptEffect)
            {
              // Corruption skips only corrupted animals that are already defeated. Every other
              // unit is corrupted, player units included.
              if (!(unitCorruptionStats is CorruptedAnimalCorruptionStats) || !unitCorruptionStats.IsDefeated())
                unitCorruptionStats.Corrupt(effectAmount);
            }
            else
            {
              if (wave)
              {
                // This check runs before Purify, so it only sees a player unit that was defeated
                // before this wave hit.
                if (!waveBenderAchievementData.IsUnlocked())
                {
                  if (unitCorruptionStats is PlayerCorruptionStats && unitCorruptionStats.IsDefeated())
                  {
                    waveBenderAchievementData.Unlock();
                  }
                }
              }
              unitCorruptionStats.Purify(effectAmount);
            }
          }
        }
        if (battleAction != null)
        {
          battleAction.PlaySFX();
        }

        // Radiant bomb waits 0.7 seconds here and the other modes wait 0.5.
        yield return new WaitForSeconds(radiantBomb ? 0.7f : 0.5f);
        if (wave)
        {
          // Clearing WaveActivated lets the next threshold crossing trigger another wave. This
          // happens only when the wave actually fired.
          effectOwner.GetComponent<CorruptedAnimalEffects>().WaveActivated = false;
          ActivateTamedRemorasOmen(effectAmount, effectOwner);
        }
      }
    }

    private void ActivateTamedRemorasOmen(int effectAmount, GameObject effectOwner)
    {
      //after purify wave, when corrupted animal is defeated, try trigger cellarius omen
      if (effectOwner.GetComponent<CorruptionStats>().IsDefeated())
      {
        ReferenceSingleton<CellariusOmensHandler>.Instance.ActivateTamedRemorasOmen(effectAmount);
      }
    }
  }
}
