/*
 * Assigns fixed integer ids to input actions. Each id is tagged with a Rewired.Dev
 * ActionIdFieldInfo attribute that carries a category name and a display name. The category names
 * used match the Default and MouseWithKeyboard constants in Category. Callers pass these ids
 * wherever Rewired expects an action id, instead of writing bare numbers.
 */
using System;
using Rewired;
using Rewired.Dev;

namespace RewiredConsts
{
	/// <summary>
	/// Because these are const fields, their values are copied into any code that reads them at
	/// compile time, so changing one requires recompiling every user.
	/// </summary>
	public static class Action
	{
	/// <summary>
	/// Ids 0 through 8 all sit in the Default category.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "MoveHorizontal")]
	public const int MoveHorizontal = 0;
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "MoveVertical")]
	public const int MoveVertical = 1;
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Select")]
	public const int Select = 2;
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Cancel")]
	public const int Cancel = 3;
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Play")]
	public const int Play = 4;
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Inspect")]
	public const int Inspect = 5;
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Left Shoulder")]
	public const int LeftShoulder = 6;
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Right Shoulder")]
	public const int RightShoulder = 7;
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Start")]
	public const int Start = 8;
	/// <summary>
	/// From 9 onward, every action sits in the Mouse With Keyboard category.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Dice Pool")]
	public const int DicePool = 9;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Draw Pool")]
	public const int DrawPool = 10;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Discard")]
	public const int Discard = 11;
	/// <summary>
	/// No constant takes the value 12, so the ids are not a contiguous range, and code that sizes
	/// or indexes arrays by action id must allow for that gap.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "End Turn")]
	public const int EndTurn = 13;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Corruption Meter")]
	public const int CorruptionMeter = 14;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Sentinels")]
	public const int Sentinels = 15;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Map")]
	public const int Map = 16;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Settings Back")]
	public const int SettingsBack = 17;
	/// <summary>
	/// Dice1 through Dice8 run consecutively from 18 to 25, so Dice n has id 17 + n; for example,
	/// Dice3 is 20.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Dice 1")]
	public const int Dice1 = 18;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Dice 1")]
	public const int Dice2 = 19;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Dice 1")]
	public const int Dice3 = 20;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Dice 1")]
	public const int Dice4 = 21;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Dice 1")]
	public const int Dice5 = 22;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Dice 1")]
	public const int Dice6 = 23;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Dice 1")]
	public const int Dice7 = 24;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Dice 1")]
	public const int Dice8 = 25;
	/// <summary>
	/// Virtue1 through Virtue7 run consecutively from 26 to 32, so Virtue n has id 25 + n, and
	/// Virtue7, at 32, is the highest id defined here.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Action0")]
	public const int Virtue1 = 26;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Action0")]
	public const int Virtue2 = 27;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Action0")]
	public const int Virtue3 = 28;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Action0")]
	public const int Virtue4 = 29;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Action0")]
	public const int Virtue5 = 30;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Action0")]
	public const int Virtue6 = 31;
	[ActionIdFieldInfo(categoryName = "Mouse With Keyboard", friendlyName = "Action0")]
	public const int Virtue7 = 32;
	}
}
