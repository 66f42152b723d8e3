/*
 * Destroys its own GameObject in Awake when the assigned game controller reports demo mode.
 */
using Astrea;
using UnityEngine;


public class OnDemoDestroyGameObject : MonoBehaviour
{
    [SerializeField] private GameController gameController;

    private void Awake()
    {
        if (gameController.IsDemo)
        {
            Destroy(gameObject);
        }
    }
}
