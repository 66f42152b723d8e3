/*
 * Preview that, after the base chosen behaviour, raises OnDiceChosen with its die so listeners
 * learn which die was picked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.UI;
using GalreNia.Events;
using GalreNia.Variables;
using FMODUnity;

namespace Astrea
{
    public class DicePreviewChooseDice : DicePreviewChoosable
    {
        [SerializeField] DiceEvent OnDiceChosen;
        
        public override void DiceChosen()
        {
            base.DiceChosen();
            OnDiceChosen.Raise(dice);
        }
    }
}
