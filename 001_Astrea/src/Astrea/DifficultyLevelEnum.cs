/*
 * Kinds of difficulty level rule; the zero default is STARTINGEFFECT, not NONE, which has value
 * 15.
 */
namespace Astrea
{
	public enum DifficultyLevelEnum
	{
		STARTINGEFFECT,
		INCREASEMAXCORRUPTION,
		MODIFYENEMIES,
		BROKENSHRINES,
		TARGETSRECEIVECORRUPTION,
		FIGHTTWOCORRUPTEDORACLES,
		FIGHTSIXCORRUPTEDORACLES,
		DONTRECOVERHEARTS,
		LEVELZERO,
        TURNONASTREANOCHANGES,
        EVERYXTURNSEFFECT,
        EVERYXACTIONS,
        DOUBLEBOSS,
        STARTINGACTION,
        ISONSHUFFLEDICEPOOLACTION,
        NONE,
        LESSACCESSIBLEDESTROY,
        INCREASECOSTS


    }
}
