/*
 * Start-of-battle omen that grants one configured battle action and applies another as a drawback,
 * each through its own omen logic. It can also nest an overcorrupt omen, which is set up and
 * removed only when enableOnOvercorruptOmenData is set.
 */
using Events;
using Febucci.UI;
using UnityEngine;
using NaughtyAttributes;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainSomethingWithDrawBackOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/GainSomethingWithDrawBackOmenData")]
    public class GainSomethingWithDrawBackOmenData : OnStartOfBattleOmenData {
        [Header("Good Effect")]
        [SerializeField] private BattleAction goodEffectAction;
        [SerializeField] private int goodEffectValue;
        [SerializeField] private OmenLogic goodEffectOmenLogic;

        public BattleAction GoodEffectAction => goodEffectAction;

        [Header("Bad Effect")]
        [SerializeField] private BattleAction badEffectAction;
        [SerializeField] private int badEffectValue;
        [SerializeField] private OmenLogic badEffectLogic;
    
        public BattleAction BadEffectAction => badEffectAction;

        [Header("On Overcorrupt Omen Data")]
        [SerializeField] private bool enableOnOvercorruptOmenData = false;
        [SerializeField, ShowIf("enableOnOvercorruptOmenData")] private OnEnemyOverCorruptedOmenData onEnemyOverCorruptedOmenData;
    
        public override void Initialize(OmenInstance omenInstance)
        {
            // The base's omenAction is set here and then registered by
            // AddToStartOfBattleOmenActions.
            omenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();
                // Feedback plays first, and both effects apply 0.6 seconds later on the coroutine
                // handler. The good effect comes first, then the bad one, each with null target
                // and source.
                InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance,0.6f,()=>
                {
                    goodEffectOmenLogic.ActivateOmen(goodEffectAction,goodEffectValue, null, null);
                    badEffectLogic.ActivateOmen(badEffectAction,badEffectValue, null, null);
                });
            };
            AddToStartOfBattleOmenActions();
            if(enableOnOvercorruptOmenData)
            {
                // The nested data shares this omenInstance. Its removal is guarded by the same
                // flag, so setup and teardown stay paired.
                onEnemyOverCorruptedOmenData.Initialize(omenInstance);
            }
        }
        public override void OmenRemoved()
        {
            if(enableOnOvercorruptOmenData){
                onEnemyOverCorruptedOmenData.OmenRemoved();
            }
            base.OmenRemoved();
        }
        public override string OmenConvertedDescription()
        {
            string goodEffectText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedGainWithDrawBack();
            string firstActionText = goodEffectAction.GetActionDescription(goodEffectValue).RemoveLast().LowercaseFirst();
            string secondActionText = badEffectAction.GetActionDescription(badEffectValue).LowercaseFirst();
            // The start-of-battle phrase is followed by the gain-with-drawback template, which is
            // filled with string.Format rather than Smart.Format. The nested description is added
            // on a new line only when the flag is set.
            return GetStartOfBattleLocalizedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + string.Format(goodEffectText,firstActionText,secondActionText) + (enableOnOvercorruptOmenData ? ("\n" + onEnemyOverCorruptedOmenData.OmenConvertedDescription()):"");
        }
    }
}
