/*
 * Holds one stats identifier as an immutable value; ToString appends it to the default type text.
 */
using UnityEngine;

namespace AGStats
{
    public readonly struct StatsData
    {
        public readonly string StatsId;

        public StatsData(string statsId)
        {
            StatsId = statsId;
        }

        public override string ToString()
        {
            return base.ToString() + " StatsId:" + StatsId;
        }
    }
}
