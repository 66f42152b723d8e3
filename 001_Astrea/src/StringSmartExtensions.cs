public static class StringSmartExtensions
{
    /// <summary>
    /// Fills the string's placeholders through the localization's smart formatter.
    /// </summary>
    public static string Smart(this string format, params object[] args)
    {
        return UnityEngine.Localization.SmartFormat.Smart.Format(format, args);
    }
}
