/*
 * Turns the player's chanting into purification. The handler calls back with a chanting amount;
 * the omen plays feedback and, two frames later, runs its purification logic with that amount
 * times the action face's value. It keeps the inherited start-of-battle behaviour and, in battle,
 * adds a preview based on the chanting the player has at that moment.
 */
using Astrea.BattleActions;
using GalreNia;
using UnityEngine.Localization.SmartFormat;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SingingUrnOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/SingingUrnOmenData")]
    public class SingingUrnOmenData : OnStartOfBattleOmenData
    {
        [Header("Singing Urn Omen Data")]
        [SerializeField] private ChantingEffect chantingEffect;
        [SerializeField] private OmenLogicActionFace purificationOmenLogicActionFace;

        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.SingingUrnOmenAction = (chantingAmount) =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();

                // The two-frame delay runs on the shared CoroutineHandler; with chanting 3 and an
                // action value of 2, the purification value is 6.
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 2,
                () =>
                {
                    purificationOmenLogicActionFace.OmenLogic.ActivateOmen(null, 
                        chantingAmount * purificationOmenLogicActionFace.ActionFace.ActionValue);
                });              
                
            };

            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.SingingUrnOmenAction = null;
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            string convertedActionDescription = Smart.Format(localizationManager.GetLocalizedForEach(),
                purificationOmenLogicActionFace.ActionFace.BattleAction.GetActionDescription(
                    purificationOmenLogicActionFace.ActionFace.ActionValue).RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(),
                    Smart.Format(localizationManager.GetLocalizedEffectYouHave(), chantingEffect.GetEffectName()));

            string aditionalText = "";
            // The preview line is built only in a battle scene, where it reads the player's
            // current chanting amount from PlayerEffects and multiplies it by the action value.
            if (GameScenesUtils.IsBattleScene())
            {
                aditionalText = "\n" + Smart.Format(localizationManager.GetLocalizedPreviewDescription(),
                purificationOmenLogicActionFace.ActionFace.BattleAction.GetActionDescription(
                      ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>()
                      .IsEffectActiveGetAmount(chantingEffect, false)*purificationOmenLogicActionFace.ActionFace.ActionValue)
                      .UppercaseFirst().RemoveLastIfDotOrComma());
            }
            
            // Order: the formatted raw line, then the inherited start-of-battle text, then the
            // preview if one was built.
            return Smart.Format(GetOmenRawLocalizedDescription(), convertedActionDescription)+"\n"+ 
                base.OmenConvertedDescription()+
                aditionalText;
        }
    }
}
