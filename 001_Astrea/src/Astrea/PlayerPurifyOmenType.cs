/*
 * Target kinds for a player purify omen; ANYTARGET is the default.
 */
namespace Astrea
{
	public enum PlayerPurifyOmenType
	{
		ANYTARGET,
		ENEMY,
		SENTINEL,
		PLAYER
	}
}
