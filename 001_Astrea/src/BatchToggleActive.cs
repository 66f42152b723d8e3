/*
 * Switches groups of scene objects on or off together and can chain into other batches of the same
 * kind. Play(true) deactivates the disable list, runs the reverse batches backwards and fires the
 * disable event, then activates the enable list, runs the forward batches and fires the enable
 * event. Play(false) flips every SetActive value and every nested direction, but both events still
 * fire in the same order.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class BatchToggleActive : MonoBehaviour
{
    [SerializeField] private UnityEvent unityEventsEnable;
    [SerializeField] private UnityEvent unityEventsDisable;
    
    [HorizontalLine(2f, EColor.Gray), Header("Enable")]
    public List<GameObject> ObjectsToEnable = new List<GameObject>();
    public List<BatchToggleActive> BatchesToPlay = new List<BatchToggleActive>();
    
    [HorizontalLine(2f, EColor.Gray), Header("Disable")]
    public List<GameObject> ObjectsToDisable = new List<GameObject>();
    public List<BatchToggleActive> BatchesToPlayReverse = new List<BatchToggleActive>();

    /// <summary>
    /// The disable steps run first, so an object in both lists ends up active when playing forward
    /// and inactive when playing in reverse.
    /// </summary>
    public void Play(bool playForward)
    {
        foreach (var o in ObjectsToDisable)
        {
            o.SetActive(!playForward);
        }

        foreach (var b in BatchesToPlayReverse)
        {
            b.Play(!playForward);
        }

        unityEventsDisable.Invoke();

        foreach (var o in ObjectsToEnable)
        {
            o.SetActive(playForward);
        }
        
        foreach (var b in BatchesToPlay)
        {
            b.Play(playForward);
        }
        
        unityEventsEnable.Invoke();
    }
    
    
    [Button("Play")]
    public void Play()
    {
        Play(true);
    }
    
    [Button("Play Reverse")]
    public void PlayReverse()
    {
        Play(false);
    }
}
