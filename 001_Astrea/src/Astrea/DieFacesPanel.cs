/*
 * Fills a panel of 2D die-face slots with a die's faces and its localized tier label, then
 * rebuilds the tier label's parent layout one frame later.
 */
using GalreNia;
using GalreNia.Variables;
using TacticalRPGCardPokerDice;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class DieFacesPanel : MonoBehaviour
    {
        [SerializeField] private DiceFaceInstance2D[] diceFaceInstance2Ds;
        [SerializeField] private TextMeshProUGUI tierText;
        
        public void InitializeDieFaces(Dice die)
        {
            for (int i = 0; i < diceFaceInstance2Ds.Length; i++)
            {
                // Slot i shows face i as discovered, so the die needs at least as many faces as
                // there are slots.
                diceFaceInstance2Ds[i].Initialize(die, die.GetDiceFaces()[i], CompendiumItemState.Discovered);
            }
            
            tierText.SetText(die.DiceTier.GetLocalizedDiceTierWithDie());
            // Runs on the shared coroutine handler rather than on this component, then rebuilds so
            // the parent fits the new tier text.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(tierText.transform.parent.GetComponent<RectTransform>());
            });
        }
    }
}
