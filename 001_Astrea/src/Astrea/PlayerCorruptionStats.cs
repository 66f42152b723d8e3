/*
 * Player-specific corruption rules built on CorruptionStats. The maximum is fixed at 7, and each
 * change is broadcast through OnPlayerPurifiedCorrupted. Incoming corruption first passes through
 * omen handlers, negative-field redirection and dodge checks, then reaches base.Corrupt. Purify
 * and Corrupt store amounts tagged with the healbot, affliction relief and forceful stream
 * modifiers in fields. UpdateCorruption reads those fields to split any overflow below zero among
 * omens and healbot effects, then clears them. Reaching the maximum marks the player completely
 * corrupted.
 */
using DG.Tweening;
using Astrea.BattleActions;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class PlayerCorruptionStats : CorruptionStats
    {
        [Header("Stats")]
        [SerializeField] private bool debugStartingCorruption;
        /// <summary>
        /// Initialize reads this only when debugStartingCorruption is set; otherwise the run starts
        /// at 0.
        /// </summary>
        [SerializeField, ShowIf("debugStartingCorruption")] private int startingCorruption;

        [Header("Player Assets")]
        [SerializeField] private PlayerEffectsList playerEffectsList;
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes;
        [SerializeField] private CompanionEffectsList companionEffectsList;

        [Header("Events")]
        [SerializeField] private FloatEvent OnPlayerPurifiedCorrupted;

        /// <summary>
        /// Set the first time the player reaches maximum corruption. Later hits at the maximum play
        /// only a shake instead of the lose-heart sequence. Only SetCompletelyCorrupted clears it.
        /// </summary>
        private bool completelyCorrupted;
        public bool CompletelyCorrupted => completelyCorrupted;

        //this is to keep track of current fields that have been increased by healbot effect and then were not
        //forgotten because another effect activtaed 6 corruption omen
        private int healbotActivatedPurifyAmountOne = 0;
        private int healbotActivatedPurifyAmountTwo = 0;
        /// <summary>
        /// Both reliefActivatedPurifyAmount and afflictionActivatedPurifyAmount are keyed on
        /// AFFLICTIONRELIEF. Purify writes the first and Corrupt writes the second, while
        /// FORCEFULSTREAM writes forcefulStreamActivatedPurifyAmount in Corrupt.
        /// </summary>
        private int reliefActivatedPurifyAmount = 0;
        private int afflictionActivatedPurifyAmount = 0;
        private int forcefulStreamActivatedPurifyAmount = 0;
        public void SetCompletelyCorrupted(bool value)
        {
            completelyCorrupted = value;
        }

        public void Initialize()
        {
            // Seven is also the threshold for IsDefeated and for the completely corrupted check.
            maxCorruption = 7;
            currentCorruption = debugStartingCorruption ? startingCorruption : 0;
            // Raised so listeners match the starting value before any hit lands.
            OnPlayerPurifiedCorrupted.Raise(currentCorruption);
        }

        public void EndOfBattleInitialize()
        {
            playerCurrentRunes.ResetUsedActiveAndRefreshedRunes();

            currentCorruption = 0;
            OnPlayerPurifiedCorrupted.Raise(currentCorruption);

            //this effect - zenith Ring Omen has to check if the player has been purified or not, so here we check it
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerPurifiedCorruptedCheckZenithRingOmenFeedback(currentCorruption);
        }

        [Button()]
        public void DamageDebug()
        {
            // Asks for the full maximum of 7 with no source. The request still passes through
            // omens and dodges, so the applied amount can be lower.
            Corrupt(7, null);
        }

        public void OnResetPlayerCurrentCorruption()
        {
            currentCorruption = 0;
            OnPlayerPurifiedCorrupted.Raise(currentCorruption);
        }

        /// <summary>
        /// Sets the sprite to defeated first, then runs the completely-corrupted path, which only
        /// shakes if the flag is already set. It then switches the game state to the action queue.
        /// </summary>
        public void OnLoseHeartAction()
        {
            (spriteControl as PlayerSpriteControl).SetOverrideIsDefeated(true);
            PlayerCompletelyCorrupted();
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        public override int Purify(int amount, GameObject source, 
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // The value returned by the base call replaces the requested amount for every check
            // below and for the return value.
            amount = base.Purify(amount, source, corruptionPurifyModifierEnum, playSFX);

            if (amount > 0)
            {
                if (corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.RANDOMPURIFYRANDOMCONFUSE)
                {
                    // Resonant buzz reacts only to a positive purify with
                    // RANDOMPURIFYRANDOMCONFUSE. Each trigger decreases the effect by 1 and deals
                    // the same amount of purification.
                    if (unitEffects.IsEffectActiveAndDecreaseEffect(playerEffectsList.ResonantBuzzEffect, 1))
                    {
                        playerEffectsList.ResonantBuzzEffect.DealPurification(amount);
                    }
                }
            }

            if(corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.HEALBOT)
            {
                // Two slots: the first healbot purify fills One and the second fills Two. Further
                // ones are ignored until UpdateCorruption clears both. A purify of 0 leaves its
                // slot empty, so the next call takes that slot.
                if(healbotActivatedPurifyAmountOne == 0)
                {
                    healbotActivatedPurifyAmountOne = amount;
                }
                else if(healbotActivatedPurifyAmountTwo == 0)
                {
                    healbotActivatedPurifyAmountTwo = amount;
                }
            }

            if(corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.AFFLICTIONRELIEF)
            {
                // Overwritten by each relief purify, so only the latest amount is kept.
                reliefActivatedPurifyAmount = amount;
            }

            return amount;
        }

        public override int Corrupt(int amount, GameObject source, 
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // Counted on every call, including hits that are later redirected or dodged.
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CorruptedTimesAmount++;

            // The omen handlers adjust the amount in sequence, Denticle Suit first, then Diadem of
            // Madness on its result.
            amount = ReferenceSingleton<CellariusOmensHandler>.Instance.OnPlayerCorruptedDenticleSuit(amount, source, corruptionPurifyModifierEnum);
            amount = ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerCorruptedDiademOfMadness(amount, corruptionPurifyModifierEnum, source);

            //negative field redirect all the corruption to another unit. Check if it's active and check if it can redirect the corruption
            if (unitEffects.IsEffectActive(playerEffectsList.NegativeFieldEffect, false) &&
                playerEffectsList.NegativeFieldEffect.RedirectCorruption(unitEffects, amount, source))
            {
                // The whole hit went to another unit, so nothing reaches the player and nothing is
                // recorded.
                return 0;
            }

            DodgeEffect dodgeEffect = effectsList.DodgeEffect;

            // Auto dodge is consumed and always dodges. -1 marks a dodged hit for the rest of this
            // method.
            if (unitEffects.IsEffectActiveRemoveEffect(playerEffectsList.AutoDodgeEffect))
            {
                dodgeEffect.DodgeTriggered(
                    unitEffects,
                    GetCorruptionWithOffensiveModifiers(amount, corruptionPurifyModifierEnum),
                    false, 
                    source);
                amount = -1;
            }
            else if (unitEffects.IsEffectActive(effectsList.SmokeBombEffect, false))
            {
                if (dodgeEffect.CheckDodge(
                    effectsList.SmokeBombEffect.DodgePercentage,
                    unitEffects,
                    false,
                    GetCorruptionWithOffensiveModifiers(amount, corruptionPurifyModifierEnum),
                    source))
                {
                    // Smoke bomb gives a chance to dodge at DodgePercentage. On a miss, the normal
                    // CheckDodge still runs.
                    unitEffects.IsEffectActive(effectsList.SmokeBombEffect, true, true);
                    amount = -1;
                }
                else
                {
                    amount = CheckDodge(amount, corruptionPurifyModifierEnum, source);
                }
            }
            else
            {
                amount = CheckDodge(amount, corruptionPurifyModifierEnum, source);
            }

            //if player did not dodge
            if (!dodgeEffect.CantTouchThisAchievementData.IsUnlocked() && amount != -1)
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DodgeInARowAmount = 0;
            }

            amount = base.Corrupt(amount, source, corruptionPurifyModifierEnum, playSFX);

            if(corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.AFFLICTIONRELIEF)
            {
                // These are recorded from the amount after the base call, and
                // ActivateOverpurifiedEffects adds them to the corruption it weighs against the
                // overflow.
                afflictionActivatedPurifyAmount = amount;
            }

            if(corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.FORCEFULSTREAM)
            {
                forcefulStreamActivatedPurifyAmount = amount;
            }

            return amount;
        }

        protected override int GetCorruptionAmountWithDefensiveModifiers(int amount,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum, GameObject source)
        {
            //dont apply defensive modifier with anomaly because the effect was made to make player dodge
            if (corruptionPurifyModifierEnum != CorruptionPurifyModifierEnum.ANOMALY)
            {
                // Subtracts the Hevelius link amount, floored at 0. A hit of 3 with a link of 2
                // becomes 1, and with a link of 5 it becomes 0. The base defensive modifiers then
                // apply.
                int helveliusLinkOriginalValue = unitEffects.IsEffectActiveGetAmount(playerEffectsList.SkinHeveliusLinkEffect);
                amount = Mathf.Max(amount - helveliusLinkOriginalValue, 0);
            }

            return base.GetCorruptionAmountWithDefensiveModifiers(amount, corruptionPurifyModifierEnum, source);
        }

        protected override int GetCorruptionAmountWithCorruptionIncreaseModifiers(int amount)
        {
            if (amount > 0)
            {
                // Hurricane doubles positive hits only, so 2 becomes 4, while 0 or negative
                // amounts are unchanged.
                if (unitEffects.IsEffectActive(playerEffectsList.HurricaneActiveEffect, true, true))
                {
                    amount *= 2;
                }
            }

            return amount;
        }

        protected override void UpdateCorruption(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            // Overpurified effects must run before the reset below, since they read the stored
            // modifier amounts. Six is one below the maximum of 7.
            if(currentCorruption < 0)
            {
                ActivateOverpurifiedEffects();
            }

            if(currentCorruption == 6)
            {
                ReferenceSingleton<MiscOmensHandler>.Instance.ActivateOnPlayerSixCorruptionOmens();
            }

            //these values should be reset for the next time that are going to be used
            healbotActivatedPurifyAmountOne = 0;
            healbotActivatedPurifyAmountTwo = 0;
            reliefActivatedPurifyAmount = 0;
            afflictionActivatedPurifyAmount = 0;
            forcefulStreamActivatedPurifyAmount = 0;

            base.UpdateCorruption(corruptionPurifyModifierEnum);
            // Raised after the base update so listeners see the final value.
            OnPlayerPurifiedCorrupted.Raise(currentCorruption);

            (unitEffects as PlayerEffects).OnPurifyEffectsBeforeCurrentCorruptionUpdate();
        }

        private void ActivateOverpurifiedEffects()
        {
            // corruptAmount adds the tagged corruption to the previous corruption. purifyAmount is
            // the size of the overflow, so a currentCorruption of -3 gives 3.
            int corruptAmount = afflictionActivatedPurifyAmount + forcefulStreamActivatedPurifyAmount + (int)oldCorruption;
            int purifyAmount = -(int)currentCorruption;

            //if the overpurified is because of healbot and relief
            if(healbotActivatedPurifyAmountOne > 0 && healbotActivatedPurifyAmountTwo > 0 && reliefActivatedPurifyAmount > 0)
            {
                //if the original corruption amount is bigger than the increased one
                if(corruptAmount < reliefActivatedPurifyAmount)
                {
                    int rectifyOmenAmount = reliefActivatedPurifyAmount - corruptAmount;
                    purifyAmount -= rectifyOmenAmount;
                    ReferenceSingleton<SothisOmensHandler>.Instance.ActivateSlateOfPlentyOmen(rectifyOmenAmount);

                    purifyAmount -= healbotActivatedPurifyAmountOne;
                    companionEffectsList.HealbotEffect.PurificationExceedDealRandomEnemyPurification(healbotActivatedPurifyAmountOne);
                    companionEffectsList.HealbotEffect.PurificationExceedDealRandomEnemyPurification(purifyAmount);
                }
                else
                {
                    // Relief is fully offset by the corruption, so only the remainder is weighed
                    // against the first healbot amount.
                    ActivateBothHealbotOverpurifiedEffects(corruptAmount - reliefActivatedPurifyAmount, purifyAmount);
                }
            }
            else if(healbotActivatedPurifyAmountOne > 0 && healbotActivatedPurifyAmountTwo > 0)
            {
                ActivateBothHealbotOverpurifiedEffects(corruptAmount, purifyAmount);
            }
            else if(healbotActivatedPurifyAmountOne > 0)
            {
                // With a single healbot, the remaining overflow goes to that healbot in one call,
                // after relief takes its share when relief exceeds the corruption.
                if(reliefActivatedPurifyAmount > 0)
                {
                    //if the original corruption amount is bigger than the increased one
                    if (corruptAmount < reliefActivatedPurifyAmount)
                    {
                        int rectifyOmenAmount = reliefActivatedPurifyAmount - corruptAmount;
                        purifyAmount -= rectifyOmenAmount;
                        ReferenceSingleton<SothisOmensHandler>.Instance.ActivateSlateOfPlentyOmen(rectifyOmenAmount);
                        companionEffectsList.HealbotEffect.PurificationExceedDealRandomEnemyPurification(purifyAmount);
                    }
                    else
                    {
                        companionEffectsList.HealbotEffect.PurificationExceedDealRandomEnemyPurification(purifyAmount);
                    }
                }
                else
                {
                    companionEffectsList.HealbotEffect.PurificationExceedDealRandomEnemyPurification(purifyAmount);
                }
            }
            else if (reliefActivatedPurifyAmount > 0)
            {
                // With relief alone, the whole overflow goes to the Slate of Plenty omen.
                ReferenceSingleton<SothisOmensHandler>.Instance.ActivateSlateOfPlentyOmen(purifyAmount);
            }

            // Runs after whichever branch was taken, always with the full overflow size.
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerAndSentinelsExceededPurify(-(int)currentCorruption);
        }

        /// <summary>
        /// Example: corruptAmount 1, healbot One 3 and purifyAmount 5 give 2 for the healbot omen
        /// and 3 remaining, dealt as two calls of 2 and 3. Otherwise the whole overflow goes out in
        /// a single call.
        /// </summary>
        private void ActivateBothHealbotOverpurifiedEffects(int corruptAmount, int purifyAmount)
        {
            if (corruptAmount < healbotActivatedPurifyAmountOne)
            {
                int healbotOmenAmount = healbotActivatedPurifyAmountOne - corruptAmount;
                purifyAmount -= healbotOmenAmount;
                companionEffectsList.HealbotEffect.PurificationExceedDealRandomEnemyPurification(healbotOmenAmount);
                companionEffectsList.HealbotEffect.PurificationExceedDealRandomEnemyPurification(purifyAmount);
            }
            else
            {
                companionEffectsList.HealbotEffect.PurificationExceedDealRandomEnemyPurification(purifyAmount);
            }
        }

        protected override void CorruptedMoreThanPurified()
        {
            // Only an exact hit on the maximum takes the completely-corrupted path; any other
            // increase plays the normal corruption reaction.
            if(currentCorruption == maxCorruption)
            {
                PlayerCompletelyCorrupted();
            }
            else
            {
                spriteControl.OnReceiveCorruption();
            }
        }

        protected override void PurifiedMoreThanCorrupted()
        {
            spriteControl.OnReceivePurify();
        }

        /// <summary>
        /// The first time the maximum is reached, this sets the flag and plays the lose-heart
        /// sequence. Later hits at the maximum only shake.
        /// </summary>
        private void PlayerCompletelyCorrupted()
        {
            PlayerSpriteControl playerSpriteControl = spriteControl as PlayerSpriteControl;
            if (completelyCorrupted == true)
            {
                playerSpriteControl.OnReceiveCorruptionAndShake();
            }
            else
            {
                SetCompletelyCorrupted(true);
                playerSpriteControl.OnReceiveCorruptionAndLoseHeartPlayReceiveDamage();
            }
        }

        public void IncreaseCorruptionToMax()
        {
            // Sets corruption to 6, one below the maximum. It writes the field directly, so the
            // UpdateCorruption checks, such as the six-corruption omens, do not run here.
            currentCorruption = maxCorruption - 1;
            OnPlayerPurifiedCorrupted.Raise(currentCorruption);
        }

        public override bool IsDefeated()
        {
            // Uses >= so values above the maximum still count as defeated.
            return currentCorruption >= maxCorruption;
        }
    }
}
