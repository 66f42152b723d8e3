/*
 * Makes the player draw extra dice and fires the omen's action each time the dice pool is
 * shuffled. The extra draw is handed to a serialized DrawAdditionalDieOmenData through its
 * no-start-of-battle setup and teardown. The shuffle effect is a delegate in
 * OnShuffleDicePoolOmenActions on MiscOmensHandler. The description joins the extra-die text and
 * the whenever-you-shuffle text.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Any/PerniciousPipeOmenData", fileName = "PerniciousPipeOmenData")]
    public class PerniciousPipeOmenData : OmenData
    {
        [HeaderAttribute("ShuffleMadnessOmenData Omen")]
        [SerializeField]
        private int additionalDieAmount = 1;
        [SerializeField]
        private DrawAdditionalDieOmenData drawAdditionalDieOmenData;
        [NonSerialized]
        private Func<int> drawAdditionalDieOmenAction;
        [NonSerialized]
        private Action omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            drawAdditionalDieOmenData.InitializeNoStartOfBattle(omenInstance, additionalDieAmount, ref drawAdditionalDieOmenAction);

            omenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();
                // Runs right after the feedback, with no delay, on every shuffle.
                ActivateOmen();
            };
            ReferenceSingleton<MiscOmensHandler>.Instance.OnShuffleDicePoolOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            drawAdditionalDieOmenData.OmenRemovedNoStartOfBattle(ref drawAdditionalDieOmenAction);
            ReferenceSingleton<MiscOmensHandler>.Instance.OnShuffleDicePoolOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            return drawAdditionalDieOmenData.GetDrawAdditionalDieDescription(additionalDieAmount)
                + "\n" + Smart.Format(localizationManager.GetWheneverYouShuffleYourDicePool(), BattleAction.GetActionDescription(ActionValue).LowercaseFirst());
        }
    }
}
