namespace Astrea
{
	/// <summary>
	/// Map area indexes, as compared with MapHandler.CurrentAreaIndex (0 High Reef, 1 Astropolis
	/// Ruins, 2 Ground Zero, 3 Astrea's Heart).
	/// </summary>
	public enum Area
	{
		GroundZero = 2,
	}
}
