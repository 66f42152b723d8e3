// Stand-in for DemiLib (DG.DemiLib): IntRange, a serialized min/max pair.
using System;

namespace DG.DemiLib
{
    [Serializable]
    public struct IntRange
    {
        public int min;
        public int max;
    }
}
