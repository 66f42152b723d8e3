/*
 * Serializable wrapper around a StartingEffect array, which is empty by default.
 */
namespace Astrea
{
    [System.Serializable]
    public class StartingEffectsList
    {
        public StartingEffect[] startingEffects = new StartingEffect[0];

        public StartingEffectsList(StartingEffect[] startingEffects)
        {
            this.startingEffects = startingEffects;
        }
    }
}
