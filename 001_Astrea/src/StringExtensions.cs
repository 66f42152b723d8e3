/*
 * String helpers for joining lines, wrapping text in rich-text tags, changing the case of the
 * first letter, trimming the last character, and looking up localized text.
 */
using UnityEngine;

public static class StringExtensions
{
    /// <summary>
    /// Puts a newline before every element, so the result starts with one: the array a, b yields
    /// newline, a, newline, b, and an empty array yields an empty string.
    /// </summary>
    public static string ConcatArray(this string[] array)
    {
        var str = "";
        for (var i = 0; i < array.Length; i++)
        {
            str = str + '\n' + array[i];
        }

        return str;
    }
    
    public static string Color(this string s, Color c) => $"<color=#{ColorUtility.ToHtmlStringRGBA(c)}>{s}</color>";
    public static string Bold(this string s) => $"<b>{s}</b>";
    public static string Italic(this string s) => $"<i>{s}</i>";

    /// <summary>
    /// Null and empty input both return string.Empty, so a null is not passed through.
    /// </summary>
    public static string UppercaseFirst(this string s)
    {
        if( string.IsNullOrEmpty(s) )
        {
            return string.Empty;
        }

        char[] a = s.ToCharArray();
        a[0] = char.ToUpper(a[0]);
        return new string(a);
    }
    
    /// <summary>
    /// Unlike UppercaseFirst, a null input comes back as null.
    /// </summary>
    public static string LowercaseFirst(this string str)
    {
        return string.IsNullOrEmpty(str) || char.IsLower(str[0]) ? str : char.ToLower(str[0]) + str.Substring(1);
    }

    /// <summary>
    /// An empty string throws ArgumentOutOfRangeException, since Remove is then given -1.
    /// </summary>
    public static string RemoveLast(this string str) => str.Remove(str.Length - 1);

    public static string GetLocalizedString(this string str) => Astrea.LocalizationManager.Instance.GetLocalizedString(str);
    
    public static string GetSpriteText(this string spriteName) => $"<sprite name=\"{spriteName}\">";
}
