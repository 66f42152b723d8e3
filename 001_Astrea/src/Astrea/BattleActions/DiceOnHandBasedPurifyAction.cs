using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    /// <summary>
    /// Base class for BattleAction that perform a purify action depending on the amount of different dices on the hand.
    /// </summary>
    public class DiceOnHandBasedPurifyAction : ChooseDiceAction
    {
        /// <summary>
        /// Shared fields for purifies whose amount depends on the dice currently in the player's
        /// hand.
        /// </summary>
        [Header("Dice On Hand Based Purify")]
        [SerializeField] protected PurifyAction purifyAction;

        [SerializeField] protected OmenLogic targetToPurifyLogic;

        public PurifyAction PurifyAction { get { return purifyAction; } }

        protected List<DiceInstance> playerDiceHand { get { return ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices; } }

        /// <summary>
        /// Obtain the multiplier used for the purify.
        /// </summary>
        public virtual int GetPurifyAmount(int amount)
        {
            // Subclasses override this, and the default 0 makes callers skip the purify.
            return 0;
        }
    }

}
