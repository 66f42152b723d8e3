/*
 * Plays FMOD sound effects from one shared object. PlaySFX starts one-shot sounds and limits how
 * many copies of the same event can start close together. Sounds that must be checked, looped or
 * stopped later run on an EventInstance, which the caller keeps through a ref parameter. Awake
 * looks up the SFX bus, and through it every effect on that bus can be paused or stopped at once.
 * Inspector buttons replay a chosen debug event to test each of these paths.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea;
using NaughtyAttributes;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using STOP_MODE = FMOD.Studio.STOP_MODE;

public class SFXHandler : ReferenceSingleton<SFXHandler> {
    /// <summary>
    /// Events that have played once in the current short window. The second list marks events that
    /// have played twice, so a third call is dropped.
    /// </summary>
    private List<EventReference> eventReferencesWaitingForDelay = new();
    private List<EventReference> eventReferencesWaitingForDelaySecond = new();
    [SerializeField] private EventReference uiDiceRoll;
    [Header("Debug")]
    [SerializeField] private EventReference debugSFX;
    [SerializeField] private int debugSFXAmount = 1;
    public EventInstance debugEventInstance;
    [SerializeField] private List<EventReference> debugSFXAtTheSameTime;
    private Bus sfxBus;
    public EventInstance PlayerReceivingCorruptionEventInstance;

    [Button]
    public void PlayDebugSFX() {
        for (int i = 0; i < debugSFXAmount; ++i) { RuntimeManager.PlayOneShot(debugSFX); }
    }
    [Button]
    public void PlayDebugSFXEventReferencesWaitingForDelay() {
        for (int i = 0; i < debugSFXAmount; ++i) { PlaySFX(debugSFX); }
    }
    [Button]
    public void PlayOnInstanceOnlyDebugSFX() {
        for (int i = 0; i < debugSFXAmount; ++i) { PlayOneInstanceOnlySFX(ref debugEventInstance, debugSFX); }
    }
    [Button]
    public void PlayAllDebugsAtTheSameTimeSFX() {
        for (int i = 0; i < debugSFXAtTheSameTime.Count; ++i) { RuntimeManager.PlayOneShot(debugSFXAtTheSameTime[i]); }
    }
    protected override void Awake() {
        base.Awake();
        sfxBus = RuntimeManager.GetBus("bus:/SFX");
    }

    public void PlaySFX(EventReference eventReference) {
        // Example: three calls for one event in the same frame play it twice. The third call
        // returns here until the coroutine clears both lists.
        if (eventReferencesWaitingForDelay.Contains(eventReference) && eventReferencesWaitingForDelaySecond.Contains(eventReference)) { return; }
        if (!eventReferencesWaitingForDelay.Contains(eventReference)) {
            eventReferencesWaitingForDelay.Add(eventReference);
            StartCoroutine(EventReferencesWaitingForDelayCoroutine(eventReference));
        }
        else if (!eventReferencesWaitingForDelaySecond.Contains(eventReference)) {
            eventReferencesWaitingForDelaySecond.Add(eventReference);
        }
        RuntimeManager.PlayOneShot(eventReference);
    }

    IEnumerator EventReferencesWaitingForDelayCoroutine(EventReference eventReference) {
        // This is the window length. Both lists are cleared together, so after it each event may
        // play twice again.
        yield return new WaitForSeconds(0.005f);
        eventReferencesWaitingForDelay.Remove(eventReference);
        eventReferencesWaitingForDelaySecond.Remove(eventReference);
    }

    public void PlaySFXWithEventInstanceReference(ref EventInstance eventInstance, EventReference eventReference) {
        eventInstance = RuntimeManager.CreateInstance(eventReference);
        eventInstance.start();
        // Release lets FMOD free the instance once it stops. The handle kept in the caller's
        // variable can still be asked for its state or told to stop.
        eventInstance.release();
    }
    public void PlayLoopableSFX(ref EventInstance eventInstance, EventReference eventReference) {
        // Does nothing while the earlier instance still plays, so repeated calls keep a single
        // copy running.
        if (IsSFXPlaying(ref eventInstance)) { return; }
        PlaySFXWithEventInstanceReference(ref eventInstance, eventReference);
    }
    public void PlayOneInstanceOnlySFX(ref EventInstance eventInstance, EventReference eventReference) {
        // The old instance fades out instead of cutting off, so it may briefly overlap the new
        // one.
        if (IsSFXPlaying(ref eventInstance)) { StopSFX(ref eventInstance); }
        PlaySFXWithEventInstanceReference(ref eventInstance, eventReference);
    }
    public bool IsSFXPlaying(ref EventInstance eventInstance) {
        eventInstance.getPlaybackState(out PLAYBACK_STATE playbackState);
        return playbackState == PLAYBACK_STATE.PLAYING;
    }
    public void StopSFX(ref EventInstance eventInstance) {
        eventInstance.stop(STOP_MODE.ALLOWFADEOUT);
    }
    public void StopAllSFX() {
        // Unlike StopSFX, this cuts off every event on the SFX bus at once, with no fade-out.
        sfxBus.stopAllEvents(STOP_MODE.IMMEDIATE);
    }
    public bool IsPlayerReceivingCorruptionSFXPlaying() {
        return IsSFXPlaying(ref PlayerReceivingCorruptionEventInstance);
    }
    public void SetSFXBusPaused(bool value) {
        sfxBus.setPaused(value);
    }

    public void OnRollDices(){
        PlaySFX(uiDiceRoll);
    }
}
