/*
 * Provides a single persistent component that forwards Unity's LateUpdate to any code subscribed
 * to its event. The Instance getter creates the host GameObject on first access.
 */
using System;
using UnityEngine;

public class KFMonoBehaviourCallbackHooks : MonoBehaviour
{
	static KFMonoBehaviourCallbackHooks instance = null;
	public static KFMonoBehaviourCallbackHooks Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GameObject("KFMonoBehaviourCallbacks").AddComponent<KFMonoBehaviourCallbackHooks>();

			}
			return instance;
		}
	}

	/// <summary>
	/// The first component to wake becomes the instance and survives scene loads, and any later
	/// duplicate destroys its own GameObject.
	/// </summary>
	private void Awake()
	{
		if(instance == null)
			instance = this;
		else if(instance != this)
        {
			UnityEngine.Object.Destroy(gameObject);
			return;
		}


		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}
	
	
	Action m_OnLateUpdateDelegate;
	
	public event Action OnLateUpdateDelegate
	{
		add
		{
			m_OnLateUpdateDelegate += value;
		}

		remove
		{
			m_OnLateUpdateDelegate -= value;
		}
	}

	/// <summary>
	/// The delegate is called once per frame, with no copy taken first.
	/// </summary>
	private void LateUpdate()
	{
		if(m_OnLateUpdateDelegate != null)
		{
			m_OnLateUpdateDelegate();
		}
	}
}
