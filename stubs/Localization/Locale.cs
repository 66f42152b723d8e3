// Stand-in for UnityEngine.Localization.Locale and LocaleIdentifier: a locale named by its code (e.g. "en", "fr").
namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public LocaleIdentifier(string code) { Code = code; }
        public string Code { get; }
    }

    public class Locale : ScriptableObject
    {
        public LocaleIdentifier Identifier { get; set; }

        public static Locale CreateLocale(string code)
        {
            Locale locale = CreateInstance<Locale>();
            locale.Identifier = new LocaleIdentifier(code);
            locale.name = code;
            return locale;
        }
    }
}
