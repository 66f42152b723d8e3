/*
 * Implements Sands of Time, which can reroll a die just played. Callers reset the flags, run
 * CheckSandsOfTime to roll the trigger chance, then call IsSandsOfTimeTriggeredTriggerIt. When
 * triggered, that method either spends one Hourglass Mastery stack or schedules a delayed loss of
 * Sands of Time stacks. It then plays feedback, fires reroll hooks and rerolls the die. The roll
 * runs immediately or, when PrecisionActionPlayed is set, is stored on the precision action to run
 * later.
 */
using System;
using Astrea.BattleActions;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Astrea;

[CreateAssetMenu(
    fileName = "SandsOfTimeEffect",
    menuName = "Data/Battle/Effects/Sothis/SandsOfTime Effect")]
public class SandsOfTimeEffect : Effect
{
    const string nonHexDieID = "NonHexDie";

    [Header("Lose Sands Of Time")]
    [SerializeField] int loseSandsOfTimeOnActivationAmount;
    [SerializeField] int minSandsOfTimeAmount;

    [Header("Auto Rewind Effect")]
    [SerializeField] HourglassMasteryEffect hourglassMasteryEffect;
    public HourglassMasteryEffect HourglassMasteryEffect { get => hourglassMasteryEffect; }

    [Header("Precision Action Workaround")]
    [SerializeField] PrecisionAction precisionAction;
    /// <summary>
    /// Cleared by this Initialize and by HourglassMasteryEffect.Initialize. RollDie reads it to
    /// choose between rolling now and handing the roll to precisionAction.
    /// </summary>
    [NonSerialized, ShowNonSerializedField] public bool PrecisionActionPlayed;

    /// <summary>
    /// Set by CheckSandsOfTime and cleared only by ResetVariablesBeforeCheckSandsOfTime. Nothing
    /// clears these flags after a reroll, so the reset must run before each check.
    /// </summary>
    [NonSerialized, ShowNonSerializedField] bool sandsOfTimeTriggered;
    public bool SandsOfTimeTriggered { get => sandsOfTimeTriggered; }

    [NonSerialized, ShowNonSerializedField] bool hourglassMasteryTriggered;

    protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
    {
        return FormattedDescriptionReplacedWithX(GetSandsOfTimeDescription(GetNumberToReplaceWithX()));
    }

    protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
    {
        return GetSandsOfTimeDescription(amount);
    }

    string GetSandsOfTimeDescription(int amount)
    {
        // Placeholders in order: the amount, the decrease-by-loseSandsOfTimeOnActivationAmount
        // text, the minimum, then MaxEffectAmount.
        string sandsOfTimeDecription = Smart.Format(GetLocalizedDescription(), amount,
        localizationManager.GetLocalizedThenDecreaseEffect(this, loseSandsOfTimeOnActivationAmount), minSandsOfTimeAmount, MaxEffectAmount);

        // The localized "whenever you play a" phrase, filled with the non-hex die text, is
        // prefixed before the description.
        return Smart.Format(localizationManager.GetLocalizedWheneverYouPlayA(), localizationManager.GetLocalizedString(nonHexDieID))
            + localizationManager.GetLocalizedSpace() + sandsOfTimeDecription;
    }

    public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
    {
        PrecisionActionPlayed = false;
    }

    public void ResetVariablesBeforeCheckSandsOfTime()
    {
        sandsOfTimeTriggered = false;
        hourglassMasteryTriggered = false;
    }

    public void CheckSandsOfTime(int chanceAmount, UnitEffects unitEffects)
    {
        // Mastery forces the chance only when it is below 100. It also marks the later reroll to
        // spend a Mastery stack instead of Sands of Time.
        if (chanceAmount < 100
            && unitEffects.IsEffectActive(hourglassMasteryEffect, false))
        {
            hourglassMasteryTriggered = true;
            chanceAmount = 100;
        }

        // The chance is clamped to 100, so 130 rolls as 100.
        if (RandomUtilities.RandomChance(Mathf.Min(chanceAmount, 100)))
        {
            sandsOfTimeTriggered = true;
        }
    }

    public bool IsSandsOfTimeTriggeredTriggerIt(DiceInstance diceInstance, UnitEffects unitEffects)
    {
        // Without a prior successful check nothing happens and false is returned.
        if (!sandsOfTimeTriggered)
        {
            return false;
        }

        if (!hourglassMasteryTriggered)
        {
            // Stack loss is delayed 2 seconds. The current action and the effect amount are
            // therefore read at that later time, not now.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 2f, () =>
            {
                if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.COMPANION)
                {
                    ReferenceSingleton<SothisOmensHandler>.Instance.ActivateHourglassModuleAction();
                }

                bool isRewindAction = false;
                // If the late current action is a die whose face runs RewindChantingAction, no
                // stacks are lost; the effect is only shown as active.
                if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is DiceInstance)
                {
                    ActionInstance actionInstance = ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance as ActionInstance;

                    if (actionInstance != null && actionInstance.ActionFace.BattleAction is RewindChantingAction)
                    {
                        isRewindAction = true;
                    }
                }

                if (!isRewindAction)
                {
                    int sandsOfTimeCurrentAmount = unitEffects.IsEffectActiveGetAmount(this);
                    int amountToDecrease = loseSandsOfTimeOnActivationAmount;
                    if (sandsOfTimeCurrentAmount - loseSandsOfTimeOnActivationAmount < minSandsOfTimeAmount)
                    {
                        // This is the amount of time that needs to be decreased to get to the minimum amount
                        // eg: current is 3, lose is 2, min is 2
                        // 3 - 2 = 1, 1 < min, so amount to decrease is 1
                        amountToDecrease = sandsOfTimeCurrentAmount - minSandsOfTimeAmount;
                    }

                    // When already at or below the minimum the computed decrease is zero or
                    // negative and is skipped, e.g. current 2 with min 2 gives 0.
                    if (amountToDecrease > 0)
                    {
                        unitEffects.IsEffectActiveAndDecreaseEffect(this, amountToDecrease, true);
                    }
                }
                else
                {
                    unitEffects.IsEffectActive(this, true);
                }
            });
        }
        else
        {
            // With Mastery triggered, one Mastery stack is removed at once and Sands of Time
            // stacks stay unchanged.
            unitEffects.IsEffectActiveAndDecreaseEffect(hourglassMasteryEffect, 1, true);
        }

        SpriteControl spriteControl = unitEffects.GetComponent<SpriteControl>();
        // The Skill animation is forced on the owner. Sound and the second VFX follow only if that
        // animation exists.
        spriteControl.PlayAnimationForced(AnimationType.Skill, AnimationChangeType.ReturnToIdleAnimation);

        if (spriteControl.HasAnimation(AnimationType.Skill))
        {
            PlayEffectActivationSFX();
            SpawnSecondVFXOnPlayerPosition(4f);
        }

        // Reroll hooks run before the die is rolled: player reroll effects with 1, then reroll
        // omens for this single die.
        ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().OnRerollEffects(1);

        ReferenceSingleton<MiscOmensHandler>.Instance.ActivateRerollOmens(new System.Collections.Generic.List<DiceInstance> { diceInstance });

        RollDie(diceInstance);
        ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);

        // Returns true whenever the trigger flag was set, whether the roll ran now or was
        // deferred.
        return true;
    }

    void RollDie(DiceInstance diceInstance)
    {
        Action rollAction = () =>
        {
            DiceRollingHandler diceRollingHandler = ReferenceSingleton<DiceRollingHandler>.Instance;
            diceRollingHandler.RollDieWithDieSetup(new System.Collections.Generic.List<DiceInstance> { diceInstance }, true);
        };

        if (!PrecisionActionPlayed)
        {
            rollAction();
        }
        else
        {
            // The roll is stored instead of run and happens only when the precision action invokes
            // it.
            precisionAction.SandsOfTimePrecisionAction = rollAction;
        }
    }
}
