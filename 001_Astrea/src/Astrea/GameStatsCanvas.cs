/*
 * Gives the game stats screen its own type over UIBaseCanvas's behaviour.
 */
namespace Astrea
{
    public class GameStatsCanvas : UIBaseCanvas { }
}
