/*
 * Hides a game object on Play and shows it again on PlayReverse, signalling completion at once and
 * ending the coroutine after one frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "DisableGameObjectFX", menuName = "Motion FX/DisableGameObjectFX")]
public class DisableGameObjectFX : BaseGameObjectFX
{
    public override IEnumerator Play(GameObject gameObj, UnityEvent OnComplete)
    {
        gameObj.SetActive(false);
        OnComplete?.Invoke();

        yield return null;
    }

    public override IEnumerator PlayReverse(GameObject gameObj, UnityEvent OnComplete)
    {
        // Completion is invoked right after the change.
        gameObj.SetActive(true);
        OnComplete?.Invoke();
        
        yield return null;
    }
}
