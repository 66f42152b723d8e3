/*
 * A debug shortcut that starts a test activity while the inspect button is held. Holding the left
 * shoulder launches "Astrea" and holding the right launches "DailyRun", with left checked first.
 * Awake requests destruction of its own GameObject.
 */
using UnityEngine;
using Astrea;

public class PS5ActivityTester : MonoBehaviour
{
    private void Awake()
    {
        Destroy(gameObject);
    }
    private void Update()
    {
        if (InputManager.Instance == null)
            return;

        // Checked every frame, so holding the buttons calls the launch method again on each frame.
        if (InputManager.Instance.GetInspectButtonHeld())
        {
            if (InputManager.Instance.GetLeftShoulderButtonHeld())
            {
                GoMainActivity();
            }
            else if (InputManager.Instance.GetRightShoulderButtonHeld())
            {
                GoDailyRunActivity();
            }
        }
    }
    public void GoMainActivity()
    {
        FindObjectOfType<GameInitializer>().TestLaunchActivity("Astrea");
    }
    public void GoDailyRunActivity()
    {
        FindObjectOfType<GameInitializer>().TestLaunchActivity("DailyRun");
    }
}
