/*
 * In demo mode, disables the Button component on this GameObject at Start, so it stops responding
 * to clicks.
 */
using Astrea;
using UnityEngine;
using UnityEngine.UI;

public class OnDemoDisableButton : MonoBehaviour
{
    [SerializeField] private GameController gameController;

    private void Start()
    {
        if (gameController.IsDemo)
        {
            GetComponent<Button>().enabled = false;
        }
    }
}
