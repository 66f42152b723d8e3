/*
 * Makes the button event's Spine skeleton play an idle animation picked by the current run
 * character. It also wraps the base pressed-button description in a localized template.
 */
namespace Astrea
{
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;
    using Spine.Unity;

    [CreateAssetMenu(fileName = "AltarOfFractalsButtonCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/AltarOfFractalsButtonCustomEventSetup", order = 0)]
    public class AltarOfFractalsButtonCustomEventSetup : ButtonCustomEventSetup
    {
        private const string altarOfFractalsDiceDuplicatedDescriptionID = "AltarOfFractalsDiceDuplicatedDescription";

        //	Methods -----------------------------------------------------------------------------------

        protected override void InitializeSpineAnimation(EventSpritesSkeleton eventSpritesSkeleton)
        {
            // The name is "Idle" followed by the character name, for example "Idle" plus a
            // character named "Mage" gives "IdleMage". The skeleton data therefore needs a
            // matching animation for each playable character. The animation loops on track 0.
            string animationName = "Idle" + ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName;

            eventSpritesSkeleton.SkeletonGraphic.AnimationState.SetAnimation(0, animationName, true);
        }

        public override string GetButtonPressedEventDescription(int buttonIndex)
        {
            // The base description, built from the option keys and the start and end appends, is
            // passed as argument 0 of the localized template.
            return Smart.Format(
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(altarOfFractalsDiceDuplicatedDescriptionID),
                base.GetButtonPressedEventDescription(buttonIndex));
        }
    }
}
