/*
 * Six frames after Start, disables this object's Button unless the save system's
 * IsAstreaLevelTwoUnlockedOnMoonie check passes.
 */
using Astrea;
using UnityEngine;
using UnityEngine.UI;

public class DisableButtonBeforeAstreaIsDefeated : MonoBehaviour
{
    void Start()
    {
        InvokeAlternatives.InvokeAfterMultipleFrames(this, 6, () =>
        {
            if (!ReferenceSingleton<AssetsReference>.Instance.SaveSystem.IsAstreaLevelTwoUnlockedOnMoonie())
                GetComponent<Button>().enabled = false;
        });
    }
}
