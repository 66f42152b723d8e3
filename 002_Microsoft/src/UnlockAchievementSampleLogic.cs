/*
 * Button handler that calls the GDK Helpers.UnlockAchievement with id "1" and then shows a status
 * message in the output Text.
 */
using Microsoft.Xbox.Gdk;
using UnityEngine;
using UnityEngine.UI;

public class UnlockAchievementSampleLogic : MonoBehaviour
{
    public Text output;

    public void UnlockAchievement()
    {
        Helpers.UnlockAchievement("1");

        output.text = "Unlocking achievement...";
    }

}
