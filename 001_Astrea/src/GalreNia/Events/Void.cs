using System;

namespace GalreNia.Events
{
    /// <summary>
    /// Empty value carried by VoidEvent, for signals with no data.
    /// </summary>
    [Serializable]
    public struct Void { }
}
