/*
 * Runs an enemy's doom cycle. ResetDoomCoroutine plays the skill animation, casts doomAction so
 * the owner's doom reaches the effect amount, then either lets this effect drop or re-adds it with
 * a difficulty-based amount. Initialize records the starting doom and runs that coroutine at once.
 * ActivateEffect instead hands the coroutine to the actions queue and switches the game into that
 * queue state. DecreaseDoom and GetAnimationType use startingDoomAmount, so the owner's animation
 * variant follows the fraction of doom left.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using GalreNia;
using GalreNia.Events;
using Astrea.BattleActions;


namespace Astrea
{
  [CreateAssetMenu(fileName = "AphoticInstinctEffect", menuName = "Data/Battle/Effects/Enemy/AphoticInstinct Effect")]
  public class AphoticInstinctEffect : Effect
  {
    [SerializeField] private DefaultEffectAction doomAction;
    [SerializeField] private Effect doomEffect;

    [Header("Gaining Doom")]
    [SerializeField] private float delayBeforeAnimation;
    [SerializeField] private float delayToScreenShake;
    [SerializeField] private float delayToVFX;
    [SerializeField] private FloatFloatEvent OnScreenShake;
    [SerializeField] private float shakePower = 0.1f;
    [SerializeField] private float shakeDuration = 0.3f;
    [SerializeField] private float delayBetweenDoomAndAphoticInstinct;
    [SerializeField] private float delayAfterAnimation;
    [SerializeField] private int[] doomPerTurnAmount;

    [Header("Losing Doom")]
    [SerializeField] private float delayToLosingAllDoomSFX;

    /// <summary>
    /// Set by Initialize. GetAnimationType divides by it to get the doom fraction, and the
    /// description adds it to the per-turn amount.
    /// </summary>
    [NonSerialized] private int startingDoomAmount = 0;

    protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
    {      
      // Outside a battle scene the next-turn line is always shown, with an "X" placeholder. In
      // battle it is shown only for an owner whose decline amount is above 1.
      string additionalNextTurnInfo = "";
      if (GameScenesUtils.IsBattleScene())
      {
        if (effectOwner.GetComponent<CorruptedAnimalEffects>() && effectOwner.GetComponent<CorruptedAnimalEffects>().IsDeclineActiveGetAmount() > 1)
        {
          additionalNextTurnInfo = "\n" + Smart.Format(localizationManager.GetLocalizedString("NextTurnDoom"), amount);
        }
      }
      else
      {
        additionalNextTurnInfo = "\n" + Smart.Format(localizationManager.GetLocalizedString("NextTurnDoom"), "X");
      }
      // Format arguments in order: the end-of-turn phrase, starting doom plus the per-turn amount,
      // the per-turn amount alone, then the optional next-turn line.
      return Smart.Format(GetLocalizedDescription(), new object[] { localizationManager.GetLocalizedAtTheEndOfItsTurn(false), startingDoomAmount + GetCurrentDifficultyLevelDoomPerTurnAmount(), GetCurrentDifficultyLevelDoomPerTurnAmount(), additionalNextTurnInfo });
    }

    /// <summary>
    /// Clamps to the last entry when the difficulty index runs past the array: with 3 entries and
    /// index 5 it returns entry 2. The array needs at least one entry.
    /// </summary>
    private int GetCurrentDifficultyLevelDoomPerTurnAmount()
    {
      int highestIndex = ReferenceSingleton<AssetsReference>.Instance.DifficultyLevels.GetCurrentDifficultyLevelModifyEnemiesHighestIndex();
      if (doomPerTurnAmount.Length > highestIndex)
      {
        return doomPerTurnAmount[highestIndex];
      }
      else
      {
        return doomPerTurnAmount[doomPerTurnAmount.Length - 1];
      }     
    }

    public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
    {
      this.startingDoomAmount = effectAmount;
      // Runs on the coroutine handler instead of the actions queue, so the first reset starts as
      // soon as the effect is applied.
      ReferenceSingleton<CoroutineHandler>.Instance.Run(ResetDoomCoroutine(effectOwner, effectAmount));
    }

    public override int ActivateEffect(int effectAmount, GameObject effectOwner)
    {
      ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.SetAphoticInstinctAction(ResetDoomCoroutine(effectOwner, effectAmount));
      ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
      return effectAmount;
    }

    private IEnumerator ResetDoomCoroutine(GameObject effectOwner, int effectAmount)
    {
      yield return new WaitForSeconds(delayBeforeAnimation);
      InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToVFX, () => { SpawnVFX(GetVFXOwnerPosition(effectOwner), 5f); });
      PlayEffectActivationSFX();
      UnitEffects ownerEffects = effectOwner.GetComponent<UnitEffects>();
      PlayAnimation(ownerEffects, "Skill", AnimationChangeType.StayInTheNewAnimationNotLooping, () => { ownerEffects.GetComponent<SpriteControl>().PlayAnimation(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping); });
      yield return new WaitForSeconds(delayToScreenShake);
      int currentDoomAmount = ownerEffects.IsEffectActiveGetAmount(doomEffect, false);
      // Casts only the gap: with effectAmount 10 and 4 doom already held it casts 6. If doom is
      // above effectAmount, the value passed is negative.
      doomAction.CastTargetAmount(effectOwner, effectAmount - currentDoomAmount);
      OnScreenShake.Raise(shakePower, shakeDuration);
      // When the decline amount is exactly 2, the effect is decreased by more than its own amount
      // instead of being renewed. Otherwise it is re-added with the difficulty's per-turn amount
      // after a pause.
      if (effectOwner.GetComponent<CorruptedAnimalEffects>().IsDeclineActiveGetAmount() == 2)
      {
        ownerEffects.DecreaseEffect(ownerEffects.IsEffectActiveGetEffectInstance(this), effectAmount + 2, false, false);
      }
      else
      {
        yield return new WaitForSeconds(delayBetweenDoomAndAphoticInstinct);
        ownerEffects.AddEffect(this, GetCurrentDifficultyLevelDoomPerTurnAmount());
      }
      yield return new WaitForSeconds(delayAfterAnimation);
    }

    /// <summary>
    /// Swaps to the idle variant for the new doom fraction without restarting the animation. The
    /// track time is saved before the swap and written back after it. The method does nothing if
    /// the owner holds no doom.
    /// </summary>
    public void DecreaseDoom(UnitEffects ownerEffects, int amount) //doom decreased by damage
    {
      if (ownerEffects.IsEffectActiveGetAmount(doomEffect, false) > 0)
      {
        ownerEffects.DecreaseEffect(doomEffect, amount);
        SpriteControl sprite = ownerEffects.GetComponent<SpriteControl>();
        float currentSkeletonTime = sprite.GetCurrentTrackEntry().TrackTime;
        PlayAnimation(ownerEffects, "Idle", AnimationChangeType.StayInTheNewAnimationLooping, null);
        sprite.GetCurrentTrackEntry().TrackTime = currentSkeletonTime;

        if (ownerEffects.IsEffectActiveGetAmount(doomEffect, false) == 0)
        {
          InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToLosingAllDoomSFX, () => { PlaySecondEffectActivationSFX(); });
        }     
      }
    }

    private void PlayAnimation(UnitEffects unitEffects, string animationTypePrefix, AnimationChangeType animationChangeType, Action afterAnimationAction)
    {
      AnimationType animationType = GetAnimationType(unitEffects, animationTypePrefix);
      unitEffects.GetComponent<SpriteControl>().PlayAnimationForcedIfSpecificAnimationIsNotPlaying(animationType, animationType, animationChangeType, afterAnimationAction);
    }

    /// <summary>
    /// Appends a suffix based on doom left over startingDoomAmount. With a start of 9: 4 doom
    /// (0.44) gives "1", 2 doom (0.22) gives "2", 0 gives "3", and above 0.66 adds nothing. If the
    /// name isn't an AnimationType, TryParse leaves the enum's default value.
    /// </summary>
    public AnimationType GetAnimationType(UnitEffects unitEffects, string animationTypePrefix)
    {
      float normalizedDoom = ((float)unitEffects.IsEffectActiveGetAmount(doomEffect, false) / (float)startingDoomAmount);
      if (normalizedDoom > 0.33f && normalizedDoom <= 0.66f)
      {
        animationTypePrefix += "1";
      }
      else if (normalizedDoom > 0f && normalizedDoom <= 0.33f)
      {
        animationTypePrefix += "2";
      }
      else if (normalizedDoom == 0f)
      {
        animationTypePrefix += "3";
      }
      Enum.TryParse(animationTypePrefix, out AnimationType animationType);
      return animationType;
    }
  }
}
