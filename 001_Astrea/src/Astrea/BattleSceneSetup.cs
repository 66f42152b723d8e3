using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// This is an scriptable object that needs to be added to the Battle scene where all the initialization process must be placed
    /// </summary>
    public class BattleSceneSetup : ScriptableObject
    {
        [SerializeField] protected MapHandler mapHandler;
        [SerializeField] private bool battleSetup;
        /// <summary>
        /// Hidden in the inspector when battleSetup is set, so such setups are expected to override
        /// PlayBGM.
        /// </summary>
        [SerializeField, HideIf(nameof(battleSetup))] protected VoidEvent OnPlayBGM;

        /// <summary>
        /// Resets the reward counter before the music starts; overrides that add steps should call
        /// this base.
        /// </summary>
        public virtual void SetupScene()
        {
            mapHandler.ResetCurrentRewardCounter();

            PlayBGM();
        }

        public virtual void PlayBGM() => OnPlayBGM.Raise();
    }
}
