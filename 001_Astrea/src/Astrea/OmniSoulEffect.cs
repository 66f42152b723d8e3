/*
 * Runs the Astrea boss's effect sharing and phase change. Initialize stores the active corrupted
 * animals and resets per-battle state. ShareEffectWithOtherAstreas queues a coroutine that copies
 * an effect the owner gave itself to the other enemies. When an Astrea is defeated,
 * OneAstreaDefeatedTurnIntoBall queues its change. While other enemies remain, it becomes a ball
 * with infinite corruption. Once none are active, it queues GoToSecondPhaseCoroutine, which plays
 * the transition, starts the looping wobble SFX and gives the second-phase package to the battle
 * handler.
 */
using FMODUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using GalreNia;
using GalreNia.Events;
using FMOD.Studio;
using Astrea.BattleActions;
using Astrea.RunModifiers;

namespace Astrea
{
  [CreateAssetMenu(fileName = "OmniSoulEffect", menuName = "Data/Battle/Effects/Enemy/OmniSoul Effect")]
  public class OmniSoulEffect : Effect
  {
    [Header("Omni Soul Effect")]
    [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
    [SerializeField] private CorruptedAnimalData astreaBallCorruptedAnimalData;
    [SerializeField] private SolarRebirthAction solarRebirthAction;
    [SerializeField] private BattleCorruptedAnimals astreaSecondPhasePackage;
    [SerializeField] private VoidEvent OnRecoverAllHearts;
    [SerializeField] private VoidEvent OnStopBattleBGM;

    [Header("Second Phase Animation")]
    [SerializeField] private float delayToBouncingAnimation;
    [SerializeField] private float delayToEndOfBattleInitialize;

    [Header("VFX")]
    [SerializeField] private float dealayToFeedbackAndMainVFX = 0.7f;
    [SerializeField] private float delayToEffectSpread = 1f;

    [Header("Astrea Level")]
    [SerializeField] private DifficultyLevel astreaLevel;

    [Header("SFX")]
    [SerializeField] private EventReference wobblingSFX;

    [Header("Achievements")]
    [SerializeField] private StellarHasteAchievementData stelllarHasteAchievementData;

    /// <summary>
    /// Owners whose ball change has been queued, so the same owner is never queued twice. The ball
    /// branch removes its entry when done. The no-enemy branch does not, so those entries stay
    /// until Initialize clears the list.
    /// </summary>
    [NonSerialized] private List<GameObject> astreasChangingState = new List<GameObject>();
    /// <summary>
    /// Set by the first Astrea to reach the no-enemy branch while others are also changing. Later
    /// ones in that group then skip the second-phase call.
    /// </summary>
    [NonSerialized] private bool moreThanOnceAstreaDefeatedFirstAstreaAlreadyCalledGoToSecondPhase = false;
    public EventInstance LoopableEventInstance; //used on method inside this script, but instance declared in BattleHandler, very import to follow this pattern if this is used by other classes.

    /// <summary>
    /// Filled by Initialize from the active corrupted animals. GoToSecondPhaseCoroutine switches
    /// each entry's sprite to the ball.
    /// </summary>
    public List<GameObject> corruptedAnimalObjects = new List<GameObject>();
    public CorruptedAnimalData AstreaBallCorruptedAnimalData { get => astreaBallCorruptedAnimalData; }

    public void SetAstreaBallCorruptedAnimalData(CorruptedAnimalData astreaBallCorruptedAnimalData)
    {
      this.astreaBallCorruptedAnimalData = astreaBallCorruptedAnimalData;
    }

    public void SetAstreaSecondPhasePackage(BattleCorruptedAnimals astreaSecondPhasePackage)
    {
      this.astreaSecondPhasePackage = astreaSecondPhasePackage;
    }

    public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
    {
      corruptedAnimalObjects = currentCorruptedAnimals.activeCorruptedAnimals.Duplicate();
      astreasChangingState.Clear();
      moreThanOnceAstreaDefeatedFirstAstreaAlreadyCalledGoToSecondPhase = false;
    }

    public void ShareEffectWithOtherAstreas(GameObject effectToShareSource, Effect effectToShare, int effectAmount, GameObject oneEffectOwner)
    {
      // Only an effect whose source is this owner gets spread.
      if (effectToShareSource != oneEffectOwner)
      {
        return;
      }

      // Ball owners are left out, because the ball change sets infinity corruption on them.
      List<GameObject> enemiesToApplyEffect = currentCorruptedAnimals.GetEnemiesNotInfinityCorruptionAndNotEffectOwner(oneEffectOwner);
      if(enemiesToApplyEffect.Count > 0)
      {
        ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ShareEffectWithOtherAstreasCoroutine(oneEffectOwner, enemiesToApplyEffect, effectToShare, effectAmount), false);
      }      
    }

    private IEnumerator ShareEffectWithOtherAstreasCoroutine(GameObject oneEffectOwner, List<GameObject> enemiesToApplyEffect, Effect effectToShare, int effectAmount)
    {
      // Both waits drop to 0.5 seconds when VFX are disabled.
      yield return new WaitForSeconds(IsVFXEnabled() ? dealayToFeedbackAndMainVFX : 0.5f);
      PlayEffectActivationSFX();
      oneEffectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
      SpawnVFX(GetVFXOwnerPosition(oneEffectOwner), 3f);

      for (int i = 0; i < enemiesToApplyEffect.Count; i++)
      {
        SpawnSecondVFX(GetVFXOwnerPosition(enemiesToApplyEffect[i]), 3f);
      }
      yield return new WaitForSeconds(IsVFXEnabled() ? delayToEffectSpread : 0.5f);

      for (int i = 0; i < enemiesToApplyEffect.Count; i++)
      {
        // Each target gets the same amount, added only after the spread delay.
        enemiesToApplyEffect[i].GetComponent<UnitEffects>().AddEffect(effectToShare, effectAmount);
      }
    }

    public void OneAstreaDefeatedTurnIntoBall(GameObject effectOwner, List<EffectInstance> activeEffectsListBeforeRemoval)
    {
      Debug.Log("-------OneAstreaDefeatedTurnIntoBall-------");
      if (!astreasChangingState.Contains(effectOwner))
      {
        astreasChangingState.Add(effectOwner);
        ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAstreaBallAction(OneAstreaDefeatedTurnIntoBallCoroutine(effectOwner, activeEffectsListBeforeRemoval));
        ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
      }
    }

    private IEnumerator OneAstreaDefeatedTurnIntoBallCoroutine(GameObject effectOwner, List<EffectInstance> activeEffectsListBeforeRemoval)
    {
      Debug.Log("----- OneAstreaDefeatedTurnIntoBallCoroutine -----");
      // While any enemy is still active, the owner stays in battle as a ball. Otherwise no enemy
      // is left and the second phase may start.
      if (currentCorruptedAnimals.IsAnyEnemyActive())
      {
        Debug.Log("----- currentCorruptedAnimals.IsAnyEnemyActive() -----");
        solarRebirthAction.PopulateAstreaReturnPreviewEffects(effectOwner, activeEffectsListBeforeRemoval);
        CorruptedAnimalEffects corruptedAnimalEffects = effectOwner.GetComponent<CorruptedAnimalEffects>();
        // The effect list captured before removal feeds the return preview first, then all effects
        // are stripped with their callbacks.
        corruptedAnimalEffects.RemoveAllEffectsWithCallbacks();

        float CorruptionAnimationTime = 0.5f;
        corruptedAnimalEffects.ToggleHideCorruption(false);
        CorruptedAnimalCorruptionStats corruptionStats = effectOwner.GetComponent<CorruptedAnimalCorruptionStats>();
        corruptionStats.SetInfinityCorruption(true);
        corruptionStats.ModifyMaxCorruption(999, 999, CorruptionAnimationTime, true);

        DifficultyLevel difficultyLevel = astreaLevel;
        int difficultyLevelIndex = difficultyLevel.GetDifficultyLevelModifyEnemiesHighestIndex();
        // Uses astreaLevel's index, not the run's current difficulty. For example, a ball max of
        // 20 plus an omen amount of 3 gives 23.
        int maxOverCorruption = astreaBallCorruptedAnimalData.GetMaxOverCorruption(difficultyLevelIndex);
        maxOverCorruption = maxOverCorruption + ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.GetCrypticMementoOmenActionAmount();
        corruptedAnimalEffects.ToggleHideOverCorruption(false);
        corruptionStats.ModifyMaxOverCorruptionAnimatedFill(0, maxOverCorruption, CorruptionAnimationTime);
        if(corruptionStats.OverCorrupted)
          corruptionStats.CorruptedAnimalOverCorruption.IgnoreNextOverCorruption();

        CorruptedAnimalInitializer corruptedAnimalInitializer = effectOwner.GetComponent<CorruptedAnimalInitializer>();
        corruptedAnimalInitializer.CorruptedAnimalOverCorruption.Initialize(astreaBallCorruptedAnimalData);
        corruptedAnimalInitializer.InitializeTooltipNameInstance(astreaBallCorruptedAnimalData);

        effectOwner.GetComponent<CorruptedAnimalSpriteControl>().SetCorruptedAnimalData(astreaBallCorruptedAnimalData);

        effectOwner.GetComponent<UnitsDiceActivation>().StoreDice();

        yield return new WaitForSeconds(0.2f);
        // Effects are rebuilt from the ball data only after the visuals, tooltip and dice have
        // switched, with short pauses on each side.
        corruptedAnimalEffects.Initialize(astreaBallCorruptedAnimalData, false);
        yield return new WaitForSeconds(0.2f);
        astreasChangingState.Remove(effectOwner);
      }
      else
      {
        Debug.Log("----- currentCorruptedAnimals NO ENEMY ACTIVE-----");
        effectOwner.GetComponent<UnitsDiceActivation>().StoreDice();
        // The count includes this owner, so a value above 1 means another Astrea is changing at
        // the same time.
        bool countCurrentlyChangingState = astreasChangingState.Count > 1 ? true : false;
        bool goToSecondPhase = false;

        if (!countCurrentlyChangingState)
        {
          goToSecondPhase = true;
        }
        else
        {
          if (!moreThanOnceAstreaDefeatedFirstAstreaAlreadyCalledGoToSecondPhase)
          {
            goToSecondPhase = true;
            moreThanOnceAstreaDefeatedFirstAstreaAlreadyCalledGoToSecondPhase = true;
          }
        }

        if (goToSecondPhase)
        {
          // Enqueued as an after action instead of being run here.
          ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(GoToSecondPhaseCoroutine());
        }       
      }
    }

    private IEnumerator GoToSecondPhaseCoroutine()
    {
      ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState.AstreaFirstPhaseDefeated();
      stelllarHasteAchievementData.Unlock();
      yield return new WaitForSeconds(delayToBouncingAnimation);
      OnStopBattleBGM.Raise();
      for (int i = 0; i < corruptedAnimalObjects.Count; i++)
      {
        CorruptedAnimalSpriteControl corruptedAnimalSpriteControl = corruptedAnimalObjects[i].GetComponent<CorruptedAnimalSpriteControl>();
        corruptedAnimalSpriteControl.SetCorruptedAnimalData(AstreaBallCorruptedAnimalData);
        // Every stored animal gets the ball sprite and loops its attack animation during the
        // transition.
        corruptedAnimalSpriteControl.PlayAnimationForcedCoroutine(ReferenceSingleton<CoroutineHandler>.Instance, AnimationType.Attack, AnimationChangeType.StayInTheNewAnimationLooping);
      }
      // The started instance's handle is written into LoopableEventInstance through the ref
      // argument.
      ReferenceSingleton<SFXHandler>.Instance.PlayLoopableSFX(ref LoopableEventInstance, wobblingSFX);
      yield return new WaitForSeconds(delayToEndOfBattleInitialize);
      ReferenceSingleton<BattleHandler>.Instance.EndOfBattleInitialize();

      RestlessJourneyRunModifier restlessJourneyRunModifier = ReferenceSingleton<RunModifiersManager>.Instance.RestlessJourneyRunModifier;
      // Hearts are recovered only if the Astrea level allows it and the restless-journey run
      // modifier is absent.
      if (!astreaLevel.IsDontRecoverHeartsDifficultyLevelActive() && restlessJourneyRunModifier == null)
      {
        OnRecoverAllHearts.Raise();
      }
      SetForcedCurrentBattleCorruptedAnimalsToAstreaSecondPhase();
      // Waits three frames after handing over the package before the coroutine ends.
      yield return InvokeAlternatives.WaitForFrames(3, false);
    }

    public void SetForcedCurrentBattleCorruptedAnimalsToAstreaSecondPhase()
    {
      ReferenceSingleton<BattleHandler>.Instance.SetForcedCurrentBattleCorruptedAnimals(astreaSecondPhasePackage);
    }
  }
}
