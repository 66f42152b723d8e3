using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Class containing <see langword="static"/> methods for generating pseudorandom numbers.
/// </summary>
public static class RandomUtilities
{

	/// <summary>
	/// One shared instance for all overloads without an rng argument; System.Random is not
	/// thread-safe, so calls from several threads can corrupt its state.
	/// </summary>
	public static System.Random RNGSingleton = new System.Random();
	
	/// <summary>
	/// generates a bool with a <paramref name="percent"/> chance of being <see langword="true"/>.
	/// </summary>
	/// <param name="rng">The random number generator used to create the new pseudo random value. If does not exist, use <see cref="RandomUtilities.RandomChance(int)"/> instead.</param>
	/// <param name="percent">percentage chance of returning <see langword="true"/> - val min = 0, max = 100.</param>
	/// <returns>A bool with a <paramref name="percent"/> chance of being <see langword="true"/></returns>
	public static bool RandomChance(System.Random rng, int percent)
	{
		// Next(0, 100) yields 0 to 99, so percent 0 is never true, 100 is always true, values
		// above 100 are always true and negatives never.
		return rng.Next(0, 100) < percent;
	}

	/// <inheritdoc cref="RandomUtilities.RandomChance(System.Random, int)"/>
	/// <remarks>Convenience Method With an RNG singleton created inside this class. Avoids the need to create a new RNG.</remarks>
	public static bool RandomChance(int percent)
	{
		return RandomChance(RNGSingleton, percent);
	}
	
	/// <summary>
	/// Gets a pseudo random <see langword="int"/> number between <c>0</c> and <paramref name="maximumInt"/>.
	/// </summary>
	/// <param name="rng">The random number generator used to create the new pseudo random value. If does not exist, use <see cref="RandomUtilities.RandomInt(int)"/> instead.</param>
	/// <param name="maximumInt">The exclusive upper bound for the random number. The val generated is lower than this val.</param>
	/// <returns>A random <see langword="int"/> within the range <c>0</c> to <paramref name="maximumInt"/>.</returns>
	public static int RandomInt(System.Random rng, int maximumInt)
	{
		// A negative maximumInt throws; 0 returns 0 even though the bound is exclusive.
		return rng.Next(0, maximumInt);
	}
	
	/// <summary>
	/// Gets a pseudo random <see langword="int"/> number between <paramref name="minimumInt"/> and <paramref name="maximumInt"/>.
	/// </summary>
	/// <remarks> The <paramref name="minimumInt"/> is <b>inclusive</b>, and the <paramref name="maximumInt"/> is <b>exclusive</b>.</remarks>
	/// <param name="rng">The random number generator used to create the new pseudo random value. If does not exist, use <see cref="RandomUtilities.RandomInt(int,int)"/> instead.</param>
	/// <param name="minimumInt">the inclusive lower bound for the random number created.<br/> eg: if 2 is passed, the number generated can equal 2</param>
	/// <param name="maximumInt">the exclusive upper bound for the random number created.<br/> eg: if 3 is passed, the number generated must be lower than 3</param>
	/// <returns>A random <see langword="int"/> within the range of <paramref name="minimumInt"/> to <paramref name="maximumInt"/>.</returns>
	public static int RandomInt(System.Random rng, int minimumInt, int maximumInt)
	{
		// Throws ArgumentOutOfRangeException when minimumInt is greater than maximumInt; equal
		// bounds return minimumInt.
		return rng.Next(minimumInt, maximumInt);
	}

	/// <inheritdoc cref="RandomUtilities.RandomInt(System.Random, int)"/>
	/// <remarks>Convenience Method With an RNG singleton created inside this class. Avoids the need to create a new RNG.</remarks>
	public static int RandomInt(int maximumInt)
	{
		return RandomInt(RNGSingleton, maximumInt);
	}

	/// <inheritdoc cref="RandomUtilities.RandomInt(System.Random, int, int)"/>
	/// <remarks>Convenience Method With an RNG singleton created inside this class. Avoids the need to create a new RNG.</remarks>
	public static int RandomInt(int minimumInt, int maximumInt)
	{
		return RandomInt(RNGSingleton, minimumInt, maximumInt);
	}
	
	/// <summary>
	/// Sets a random state seed for this utility class. This allows our Unity Engine Random utility based methods in <see cref="RandomUtilities"/> to use a singleton Random object instead of requiring a new instance to be created every time.
	/// </summary>
	/// <param name="seed"></param>
	public static void SetUnityEngineRandomInitStateSeed(int seed)
	{
		// This reseeds Unity's global generator, so it changes the sequence seen by every caller
		// of UnityEngine.Random, not only the WithSeed methods here.
		Random.InitState(seed);
	}
	
	/// <inheritdoc cref="RandomUtilities.RandomChance(int)"/>
	/// <remarks>This method uses the internal <see href="https://docs.unity3d.com/ScriptReference/Random.InitState.html">Unity Random Singleton</see> instead of Creating a new Random object</remarks>
	public static bool RandomChanceWithSeed(int percent)
	{
		// Same 0 to 99 roll as RandomChance, but drawn from Unity's generator so a set seed
		// reproduces the results.
		return Random.Range(0, 100) < percent;
	}
	
	/// <inheritdoc cref="RandomUtilities.RandomInt(int)"/>
	/// <remarks>This method uses the internal <see href="https://docs.unity3d.com/ScriptReference/Random.InitState.html">Unity Random Singleton</see> instead of Creating a new Random object</remarks>
	public static int RandomIntWithSeed(int maximumInt)
	{
		return Random.Range(0, maximumInt);
	}
	
	/// <inheritdoc cref="RandomUtilities.RandomInt(int, int)"/>
	/// <remarks>This method uses the internal <see href="https://docs.unity3d.com/ScriptReference/Random.InitState.html">Unity Random Singleton</see> instead of Creating a new Random object</remarks>
	public static int RandomIntWithSeed(int minimumInt, int maximumInt)
	{
		// Unity's int Range excludes maximumInt and returns minimumInt when both bounds are equal.
		return Random.Range(minimumInt, maximumInt);
	}
	
	/// <summary>
	/// Unlike the int overloads, Unity's float Range treats both bounds as inclusive, so
	/// maximumFloat itself can be returned.
	/// </summary>
	public static float RandomFloatWithSeed(float minimumFloat, float maximumFloat)
	{
		return Random.Range(minimumFloat, maximumFloat);
	}
}
