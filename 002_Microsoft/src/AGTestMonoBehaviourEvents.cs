/*
 * Defines empty Awake, OnEnable, OnDisable and OnDestroy handlers, so attaching it adds no
 * behaviour.
 */
using UnityEngine;

public class AGTestMonoBehaviourEvents : MonoBehaviour {
	private static readonly AGLog<AGTestMonoBehaviourEvents> Log = new AGLog<AGTestMonoBehaviourEvents>();
	
	void Awake() {
	}

	void OnEnable() {
	}

	void OnDisable() {
	}

	void OnDestroy() {
	}
}
