/*
 * Reshuffles the virtues on the runes panel when StartBattleStartEndTurnOmensHandler runs its
 * TwistedScrollOmenAction slot. Initialize looks up the panel's RunesPanelInitializer once, then
 * stores a delegate that plays feedback, reseeds UnityEngine.Random from the map and the player's
 * place on it, and shuffles. OmenRemoved clears the slot. The description borrows the
 * start-of-battle prefix from another omen data asset.
 */
using System;
using Astrea.BattleActions;
using GalreNia;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Any/TwistedScroll Omen Data", fileName = "TwistedScrollOmenData")]
    public class TwistedScrollOmenData : OmenData
    {
        [HeaderAttribute("Twisted Scroll")]
        [SerializeField]
        private GameObjectReference runesPanelGameObjectReference;

        [SerializeField] 
        private OnStartOfBattleOmenData startOfBattleOmenData;
        
        [SerializeField]
        private MapHandler mapHandler;

        [NonSerialized]
        private Action omenAction;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            // Looked up when the omen is gained, so the referenced panel object must already exist
            // and have this component.
            var runesPanelInitializer = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>();
            
            omenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();

                // Reseeding from the map and the player's position before shuffling makes the
                // shuffle repeat for the same seed and position.
                RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());

                runesPanelInitializer.ShuffleVirtues();
            };
            
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.TwistedScrollOmenAction = omenAction;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.TwistedScrollOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The start-of-battle prefix and the base text are joined with a localized space.
            return startOfBattleOmenData.GetStartOfBattleLocalizedDescription()
                + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + base.OmenConvertedDescription();
        }
    }
}
