using UnityEngine;


/// <summary>
/// Entry points for player activity tracking, e.g. marking phases where the player is expected to be idle.
/// </summary>
public class AGPlayerActivity : AGSingletonMonoBehaviour<AGPlayerActivity>
{
    private static readonly AGLog<AGPlayerActivity> Log = new AGLog<AGPlayerActivity>();
    
    public void Init()
    {
        Log.Debug(nameof(Init));
    }

    /// <summary>
    /// No effect in this implementation; the idle hint is accepted and ignored.
    /// </summary>
    public void StartExpectedPlayerIdleState(long microseconds)
    {
    }

    /// <summary>
    /// No effect in this implementation, matching StartExpectedPlayerIdleState.
    /// </summary>
    public void StopExpectedPlayerIdleState()
    {
    }
}
