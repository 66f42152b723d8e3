namespace Astrea
{
    public static class DiceUtils
    {
        /// <summary>
        /// Same order as DiceOwnerEnum, so the two convert by cast.
        /// </summary>
        public enum DiceOwner
        {
            Player,
            Companion,
            Enemy,
        }
    }
}
