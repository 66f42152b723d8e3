/*
 * Six frames after Start, disables this object's Button component while the serialized
 * cellariusCharacter is still locked in its progression.
 */
using Astrea;
using UnityEngine;
using UnityEngine.UI;

public class DisableButtonIfFirstTimePlayer : MonoBehaviour
{
    [SerializeField] Character cellariusCharacter;

    void Start()
    {
        InvokeAlternatives.InvokeAfterMultipleFrames(this, 6, () =>
        {
            if(!cellariusCharacter.CharacterProgression.CharacterUnlocked)
                GetComponent<Button>().enabled = false;
        });
    }
}
