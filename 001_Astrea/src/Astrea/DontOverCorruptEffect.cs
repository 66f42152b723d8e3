using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DontOvercorruptEffect", menuName = "Data/Battle/Effects/DontOvercorruptEffect")]
    public class DontOvercorruptEffect : Effect
    {
        //para en el primer diceactivated que termina el primer paso de LWA esto se active pq que sino Astrea2 ataca dos veces en su primer paso
        //dentro del effectowner se busca en todas las stats si tienen esto para no pasar del 100 la corrupcion
        //en corruptionstats modificar su corruptionvalue para no pasar del 100
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Counts down one per activation and removes itself at zero; the returned value is the
            // new amount.
            int finalEffectAmount = effectAmount - 1;

            if (finalEffectAmount == 0)
            {
                RemoveEffect(finalEffectAmount, effectOwner);
            }

            return finalEffectAmount;
        }
    }
}
