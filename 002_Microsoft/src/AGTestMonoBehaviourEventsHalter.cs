/*
 * Blocks the main thread for TimeToHaltMs milliseconds inside the one lifecycle event that
 * EventToHalt selects.
 */
using System.Diagnostics;
using UnityEngine;

public class AGTestMonoBehaviourEventsHalter : MonoBehaviour {
	private static readonly AGLog<AGTestMonoBehaviourEventsHalter> Log = new AGLog<AGTestMonoBehaviourEventsHalter>();

	public enum EEventToHalt {
		Awake,
		OnEnable,
		OnDisable,
		OnDestroy
	}

	public float TimeToHaltMs = 5;
	public EEventToHalt EventToHalt;
	
	void Awake() {
		if (EventToHalt == EEventToHalt.Awake) {
			ForceMonoBehaviourEventHalter();
		}
	}

	void OnEnable() {
		if (EventToHalt == EEventToHalt.OnEnable) {
			ForceMonoBehaviourEventHalter();
		}
	}

	void OnDisable() {
		if (EventToHalt == EEventToHalt.OnDisable) {
			ForceMonoBehaviourEventHalter();
		}
	}

	void OnDestroy() {
		if (EventToHalt == EEventToHalt.OnDestroy) {
			ForceMonoBehaviourEventHalter();
		}
	}

	private void ForceMonoBehaviourEventHalter() {
		// Busy-waits instead of sleeping. ElapsedMilliseconds counts whole milliseconds, so 5.5
		// waits until 6 have passed, and zero or less stops after one check.
		Stopwatch sw = new Stopwatch();
		sw.Start();

		do {
		} while (sw.ElapsedMilliseconds < TimeToHaltMs);
	}
}
