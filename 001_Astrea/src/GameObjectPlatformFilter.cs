/*
 * Hides or destroys its GameObject when the running platform or PC store is not among the ones
 * ticked in the inspector. Refresh runs on OnEnable and Start, calls Evaluate, and applies the
 * chosen action only when the check fails. Evaluate first requires the platform bit. It then
 * checks the ecosystem bit only when the current platform is a desktop one.
 */
using System;
using UnityEngine;

public class GameObjectPlatformFilter : MonoBehaviour
{
	[Flags]
	public enum PlatformFlags
	{
		None = 0,
		StandaloneWindows = 1 << 0,
		StandaloneMacOS = 1 << 1,
		StandaloneLinux = 1 << 2,
		Android = 1 << 5,
		iOS = 1 << 6,
		tvOS = 1 << 7,
		PS4 = 1 << 10,
		PS5 = 1 << 11,
		Switch = 1 << 15,
		Xbox = XboxOne | XboxScarlett,
		XboxOne = 1 << 20,
		XboxScarlett = 1 << 21,
		WebGL = 1 << 22,

		All = ~0,
	}
	[Flags]
	public enum StandaloneEcosystemFlags
	{
		None = 0,
		NoEcosystem = 1 << 5,
		Steam = 1 << 0,
		GOG = 1 << 1,
		Epic = 1 << 2,
		GameCenter = 1 << 3,
		GameCore = 1 << 4,

		Any = ~0,
	}


	public enum Action
	{
		Deactivate,
		Destroy,
	}


	public PlatformFlags platforms = PlatformFlags.All;
	public StandaloneEcosystemFlags standaloneEcosystem = StandaloneEcosystemFlags.Any;
	public Action action;

	public const PlatformFlags platformsStandalone = PlatformFlags.StandaloneWindows | PlatformFlags.StandaloneMacOS | PlatformFlags.StandaloneLinux;
	public static PlatformFlags PlatformCurrent
	{
		get
		{	
			return PlatformFlags.StandaloneWindows;
		}
	}
	public static StandaloneEcosystemFlags StandaloneEcosystemCurrent
	{
		get
		{
			return StandaloneEcosystemFlags.NoEcosystem;
		}
	}


	
#region Utils
	public static bool PlatformsHasStandalone(PlatformFlags platforms)
	{
		return (platforms & PlatformFlags.StandaloneWindows) != 0 || (platforms & PlatformFlags.StandaloneMacOS) != 0 || (platforms & PlatformFlags.StandaloneLinux) != 0;
	}
#endregion
	

#region Life-cycle
	private void OnEnable()
	{
		Refresh();
	}
	private void Start()
	{
		Refresh();	
	}
#endregion
	

#region Implementation
	public bool Evaluate()
	{
		// With the Any default (~0) every ecosystem passes, while an ecosystem set of Steam only
		// (1) masked with NoEcosystem (32) gives 0, so the object is removed.
		return HasFlag(platforms, PlatformCurrent)
			&& (!PlatformsHasStandalone(PlatformCurrent) || HasFlag(standaloneEcosystem, StandaloneEcosystemCurrent));		
	}
	private void Refresh()
	{
		if(!Evaluate())
		{
			// Action defaults to Deactivate, its zero value.
			switch(action)
			{
				case Action.Destroy:
					UnityEngine.Object.Destroy(gameObject);
					break;
				case Action.Deactivate:
					gameObject.SetActive(false);
					break;
			}
		}
	}

	/// <summary>
	/// True only when every bit of flag is also set in value, so a None flag always passes.
	/// Example: value 33 (Windows|Android) &amp; flag 1 (Windows) gives 1, which equals flag.
	/// </summary>
	private static bool HasFlag(Enum value, Enum flag)
	{
		var intValue = Convert.ToInt32(value);
		var testValue = Convert.ToInt32(flag);

		return testValue == (intValue & testValue);
	}
#endregion
}
