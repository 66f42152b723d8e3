/*
 * Fills MiscOmensHandler's single dice callback with a gold reward and empties it on removal.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MysticalMagnetOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/MysticalMagnetOmenData")]
    public class MysticalMagnetOmenData : OmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            MiscOmensHandler.Instance.MysticalMagnetOmenData = (dice) =>
            {
                // Only dice whose Character is the shared Any asset pay out. They add ActionValue
                // gold and save it immediately rather than leaving it for a later save.
                if ((dice as PlayerDice).Character == AssetsReference.Instance.Any)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();

                    AssetsReference.Instance.PlayerRunData.ModifyGold(ActionValue);
                    AssetsReference.Instance.SaveSystem.SaveGold();
                }
            };
        }

        public override void OmenRemoved()
        {
            MiscOmensHandler.Instance.MysticalMagnetOmenData = null;
        }
    }
}
