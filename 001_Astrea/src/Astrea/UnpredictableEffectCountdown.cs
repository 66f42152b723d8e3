namespace Astrea
{
	/// <summary>
	/// Key points of the Unpredictable and Vengeful Stab countdowns: the tick that reaches NORMAL
	/// fires the effect, ALMOST_WILD is the tick before it (the icon blinks), and WILD is the
	/// amount shown as X in descriptions.
	/// </summary>
	public enum UnpredictableEffectCountdown
	{
		WILD = -1,
		NORMAL = 0,
		ALMOST_WILD = 1,
	}
}
