/*
 * Connects Rewired controller events to a platform input implementation. On singleton awake it
 * subscribes to the connect and pre-disconnect events and, when none is set yet, creates the
 * implementation, which is a MockInputSystem here. OnDestroy removes the same two handlers. A
 * connect is only logged. A pre-disconnect starts a coroutine that may first wait for a delay
 * supplied by the AGCore config, then asks the implementation to show its disconnect applet,
 * yielding one frame before and one frame after that call.
 */
using UnityEngine;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class AGInputSystem : AGSingletonMonoBehaviour<AGInputSystem>
{
    private static AGThreadLog<AGInputSystem> ThreadLog = new AGThreadLog<AGInputSystem>();
    private static AGLog<AGInputSystem> Log = new AGLog<AGInputSystem>();
    /// <summary>
    /// Set in SingletonAwake; the disconnect coroutine calls it without a null check, so it relies
    /// on awake having run first.
    /// </summary>
    private IPlatformInputSystem _inputSystemImplementation;

    IPlatformInputSystem GetInputImplementation()
    {
        // Returns a MockInputSystem, whose ShowDisconnectAppletSync does nothing.
        return new MockInputSystem();
    }

    public void Init()
    {
        Log.Debug($"################################## {nameof(AGInputSystem)}:");
    }

    protected override void SingletonAwake()
    {
        base.SingletonAwake();
        Log.Debug($"[{nameof(AGInputSystem)}] - Awake");

        // ReInput events are static and hold a delegate to this instance, so OnDestroy must remove
        // these same two handlers.
        ReInput.ControllerConnectedEvent += OnJoystickConnected;
        ReInput.ControllerPreDisconnectEvent += OnJoystickPreDisconnected;
        if (_inputSystemImplementation == null)
        {
            _inputSystemImplementation = GetInputImplementation();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Log.Debug($"[{nameof(AGInputSystem)}] - Destroy");
        ReInput.ControllerConnectedEvent -= OnJoystickConnected;
        ReInput.ControllerPreDisconnectEvent -= OnJoystickPreDisconnected;
    }

    private void OnJoystickConnected(ControllerStatusChangedEventArgs obj)
    {
        // The null-conditional operators leave the values empty in the log line instead of
        // throwing when the args or the controller are null.
        Log.Debug($"[{nameof(AGInputSystem)}] - Connected id:{obj?.controller}  id:{obj?.controller?.id}");
    }

    void OnJoystickPreDisconnected(ControllerStatusChangedEventArgs obj)
    {
        Log.Debug($"[{nameof(AGInputSystem)}] - Disconnected controller:{obj?.controller} id:{obj?.controller?.id}");

        // The coroutine runs on this MonoBehaviour, so Unity stops it if the object is disabled or
        // destroyed before it finishes.
        StartCoroutine(WaitDisconnectHandleAndCallPlatformHandler());
    }

    IEnumerator WaitDisconnectHandleAndCallPlatformHandler()
    {
        Log.Debug($"[{nameof(AGInputSystem)}] - WaitDisconnectHandleAndCallPlatformHandler start time:{System.DateTime.Now}");
        // The callback is optional; with none set there is no wait. When set, it is called once
        // and its return value is used as seconds, so 1.5 delays the applet by 1.5 s of scaled
        // time.
        if (AGSingletonMonoBehaviour<AGCore>.Instance.AgLibConfig.OnControllerDisconnectBeforeApplet != null)
        {
            float waitTime = AGSingletonMonoBehaviour<AGCore>.Instance.AgLibConfig.OnControllerDisconnectBeforeApplet();
            yield return new WaitForSeconds(waitTime);
        }
        Log.Debug($"[{nameof(AGInputSystem)}] - WaitDisconnectHandleAndCallPlatformHandler after corroutine time:{System.DateTime.Now}");

        Log.Debug($"[{nameof(AGInputSystem)}] - Calling ShowDisconnectApplet");
        // One frame passes before and one after the applet call, so the call is never made in the
        // same frame as the wait ending.
        yield return null;
        _inputSystemImplementation.ShowDisconnectAppletSync();
        yield return null;

        Log.Debug($"[{nameof(AGInputSystem)}] - COMPLETED!");
    }
}
