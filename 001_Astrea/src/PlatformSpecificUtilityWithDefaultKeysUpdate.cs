/*
 * Turns the fixed keys, arrows or WASD for moving and Space or Return for selecting, into menu
 * input whenever the control mapper has no key bound to that action. UpdateDefaultKeysInput runs
 * once per frame to advance timers that all four direction queries share and consume. A held
 * direction fires at once, fires again after a longer first delay, and then repeats at a short
 * interval. Releasing any default direction key restarts this cycle.
 */
using Astrea;
using GalreNia;
using UnityEngine;

public class PlatformSpecificUtilityWithDefaultKeysUpdate : PlatformSpecificUtility
{
    [Header("ControlMapperManager")]
    [SerializeField]
    protected ControlMapperManager controlMapperManager = default;

    /// <summary>
    /// At 60 fps, about 0.0167 s per frame, the first delay confirms after roughly 18 frames. The
    /// repeat delay confirms after 3 frames, since two frames give only about 0.033 s.
    /// </summary>
    protected const float CONFIRM_FIRST_INPUT_DELAY = 0.3f;
    protected const float CONFIRM_INPUT_DELAY = 0.035f;
    protected float inputDelayTime = default;
    protected bool isConfirmedInputDelay = default;
    protected bool enabledInputDelay = default;
    protected bool enabledFirstInputDelay = default;
    protected float firstInputDelayTime = default;
    protected bool isConfirmedFirstInputDelay = default;
    /// <summary>
    /// Set whenever a direction fires. While it is set, a held key reports true whatever the timers
    /// say, and UpdateDefaultKeysInput schedules it to be cleared after a frame.
    /// </summary>
    protected bool waitNextFrame = default;

    protected void UpdateDefaultKeysInput()
    {
        // Only one timer runs at a time: the first-press delay runs until a repeat starts, and
        // after that only the repeat delay runs.
        if (enabledFirstInputDelay)
        {
            firstInputDelayTime += Time.unscaledDeltaTime;
            isConfirmedFirstInputDelay = firstInputDelayTime >= CONFIRM_FIRST_INPUT_DELAY;

            if(isConfirmedFirstInputDelay)
            {
                // Clamping holds the timer at the threshold, so it stays confirmed without growing
                // until a direction query consumes it.
                firstInputDelayTime = CONFIRM_FIRST_INPUT_DELAY;
            }
        }
        else if (enabledInputDelay)
        {
            inputDelayTime += Time.unscaledDeltaTime;
            isConfirmedInputDelay = inputDelayTime >= CONFIRM_INPUT_DELAY;

            if(isConfirmedInputDelay)
            {
                inputDelayTime = CONFIRM_INPUT_DELAY;
            }
        }

        // This runs after the timers, so a release in this frame returns to the idle state and the
        // next press fires immediately.
        if (HasReleasedAnyDefaultKey())
        {
            ResetInputDelay();
        }

        if(waitNextFrame)
        {
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, ()=> { waitNextFrame = false;}, false);
        }
    }

    public bool HasDefaultKeyboardSelect()
    {
        // Select fires when the key is released and does not use the delay handling.
        return !controlMapperManager.HasAnyKeyAssignedOnSelectAction && (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return));
    }
    public bool HasDefaultKeyboardUp()
    {
        bool input = Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W);
        return VerifyVerticalOrHorizontalInputKey(controlMapperManager.HasAnyKeyAssignedOnUpAction, input);
    }

    public bool HasDefaultKeyboardDown()
    {
        bool input = Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S);
        return VerifyVerticalOrHorizontalInputKey(controlMapperManager.HasAnyKeyAssignedOnDownAction, input);
    }

    public bool HasDefaultKeyboardRight()
    {
        bool input = Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D);
        return VerifyVerticalOrHorizontalInputKey(controlMapperManager.HasAnyKeyAssignedOnRightAction, input);
    }

    public bool HasDefaultKeyboardLeft()
    {
        bool input = Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A);
        return VerifyVerticalOrHorizontalInputKey(controlMapperManager.HasAnyKeyAssignedOnLeftAction, input);
    }

    /// <summary>
    /// Keys whose action has a mapped binding are ignored, so releasing them does not reset the
    /// delay.
    /// </summary>
    public bool HasReleasedAnyDefaultKey()
    {
        return (!controlMapperManager.HasAnyKeyAssignedOnUpAction && (Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.UpArrow))) ||
               (!controlMapperManager.HasAnyKeyAssignedOnDownAction && (Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.DownArrow))) ||
               (!controlMapperManager.HasAnyKeyAssignedOnLeftAction && (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))) ||
               (!controlMapperManager.HasAnyKeyAssignedOnRightAction && (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow)));
    }

    protected void ResetInputDelay()
    {
        enabledInputDelay = false;
        enabledFirstInputDelay = false;
        inputDelayTime = 0f;
        firstInputDelayTime = 0f;
    }
    /// <summary>
    /// Returns true when a direction should fire this frame, and changes the shared delay state as
    /// a side effect.
    /// </summary>
    protected bool VerifyVerticalOrHorizontalInputKey(bool hasAnyKeyAssigned, bool input)
    {
        //if has controller key assigned on the action
        //returns false as default keys can't be used
        if(hasAnyKeyAssigned)
        {
            return false;
        }

        //wait next frame to start input checks again
        if(waitNextFrame && input)
        {
            return true;
        }

        if (enabledFirstInputDelay)
        {
            // Once the first delay has elapsed, the press fires and the state switches to the
            // short repeat delay.
            if (isConfirmedFirstInputDelay && input)
            {
                firstInputDelayTime = 0f;
                enabledFirstInputDelay = false;
                enabledInputDelay = true;

                waitNextFrame = true;
                return true;
            }

            return false;
        }
        else if (enabledInputDelay)
        {
            if (isConfirmedInputDelay && input)
            {
                // Zeroing the timer starts the next repeat interval. isConfirmedInputDelay stays
                // true until the next UpdateDefaultKeysInput recomputes it.
                inputDelayTime = 0f;
                return true;
            }

            return false;
        }
        else
        {
            // Idle state: a fresh press fires immediately and starts the first delay.
            if(input)
            {
                enabledFirstInputDelay = true;
                firstInputDelayTime = 0f;
                waitNextFrame = true;
                return true;
            }
        }

        return false;
    }
}
