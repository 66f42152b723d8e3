/*
 * Generic base that gives each MonoBehaviour type T one shared instance. Instance returns the
 * cached object, else the first T from Resources.FindObjectsOfTypeAll, inactive ones included.
 * Failing that, it creates a persistent GameObject with T added, unless AGCore.IsDestroying is
 * set, in which case it returns null. Awake lets only the first instance to wake claim the slot,
 * rename itself and call SingletonAwake. OnDestroy on any instance clears the slot.
 */
using UnityEngine;

public class AGSingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	static AGLog<AGSingletonMonoBehaviour<T>> Log = new AGLog<AGSingletonMonoBehaviour<T>>();

	private static string SingletonName => $"*{typeof(T).Name} (Singleton)";

	#region Public properties
	// Singleton
	private static T _instance;
	
	public static T Instance {
		get {
			if (_instance != null) {
				return _instance;
			}
			
			// In some matter this may beat FindObjectOfType<T>(); but the function below will find even in an inactive object.
			T[] matchingList = Resources.FindObjectsOfTypeAll<T>();
			if (matchingList != null && matchingList.Length > 0) {
				// Found
				_instance = matchingList[0];
				return _instance;
			}

			if (AGCore.IsDestroying) {
				return null;
			}

			// Instance is created!
			GameObject singleton = new GameObject(SingletonName);
			ForceDontDestroy(singleton);
			_instance = singleton.AddComponent<T>();

			return _instance;
		}
	}
	#endregion

	private static void ForceDontDestroy(GameObject go) {
		if (Application.isPlaying) {
			DontDestroyOnLoad(go);
		}
	}

	private void Awake() {
		// Applied to every instance, before the check for whether this one becomes the singleton.
		gameObject.hideFlags = SingletonFlag();
		if (_instance == null) {
			_instance = this as T;
			_instance.gameObject.name = SingletonName;
			ForceDontDestroy(_instance.gameObject);
			SingletonAwake();
		}
	}

	protected virtual void SingletonAwake() {
		Log.Debug($"iii [AGSingleton-{typeof(T)}]  SingletonAwake {_instance?.GetHashCode()}");
	}

	/// <summary>
	/// Subclasses override this to hide their singleton object; the default hides nothing.
	/// </summary>
	protected virtual HideFlags SingletonFlag() {
		return HideFlags.None;
	}

	protected virtual void OnEnable() {}

	protected virtual void OnDestroy() {
		Log.Debug($"iii [AGSingleton-{typeof(T)}] OnDestroy {_instance?.GetHashCode()}");
		
		_instance = null;
	}
}
