/*
 * Shows a game object on Play and hides it on PlayReverse, signalling completion immediately and
 * ending the coroutine one frame later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "EnableGameObjectFX", menuName = "Motion FX/EnableGameObjectFX")]
public class EnableGameObjectFX : BaseGameObjectFX
{
    public override IEnumerator Play(GameObject gameObj, UnityEvent OnComplete)
    {
        gameObj.SetActive(true);
        OnComplete?.Invoke();
        
        yield return null;
    }

    public override IEnumerator PlayReverse(GameObject gameObj, UnityEvent OnComplete)
    {
        // The reverse simply undoes Play.
        gameObj.SetActive(false);
        OnComplete?.Invoke();

        yield return null;
    }
}
