/*
 * Shows the forge marker whenever no dice is given and hides it for the tier named Enemy.
 * Otherwise it shows the marker only when the face keeps changes.
 */
using UnityEngine;

namespace Astrea
{
    public class ForgeDiceFace : MonoBehaviour
    {
        public void ToggleForgeDiceFace(Dice dice, DiceFace diceFace)
        {
            if (dice == null)
            {
                gameObject.SetActive(true);
                return;
            }
            bool toggle = false;

            if (dice.DiceTier.name != "Enemy")
            {
                toggle = diceFace.KeepChanges;
            }

            gameObject.SetActive(toggle);
        }
    }
}
