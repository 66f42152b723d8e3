/*
 * Shared static integer constants for effect amounts; NO_VALUE_STRING formats NO_VALUE as text on
 * each read.
 */
using UnityEngine;

namespace Astrea
{
    public class EffectsValues : MonoBehaviour
    {
        public static int INFINITY = 100000000;
        public static int NO_VALUE = -2;

        public static string NO_VALUE_STRING => NO_VALUE.ToString();

        public static int INFINITY_PURIFY = -2;

        public static int UNLOCKABLES_VALUE = -1;
    }
}
