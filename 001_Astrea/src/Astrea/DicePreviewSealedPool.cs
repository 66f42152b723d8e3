/*
 * When a die in this preview is chosen, runs the base choose behaviour and then raises a
 * sealed-pool event carrying that die.
 */
using UnityEngine;
using GalreNia.Events;

namespace Astrea
{
    public class DicePreviewSealedPool : DicePreviewChoosable
    {
        #region Fields   
        [SerializeField]
        private DiceEvent OnSealedPoolDiceChosen;
        #endregion

        public override void DiceChosen()
        {
            base.DiceChosen();
            OnSealedPoolDiceChosen.Raise(dice);
        }
    }
}
