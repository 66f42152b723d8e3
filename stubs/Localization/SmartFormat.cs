// Stand-in for UnityEngine.Localization.SmartFormat: Smart.Format hands on to the SmartFormat package.
namespace UnityEngine.Localization.SmartFormat
{
    public static class Smart
    {
        public static string Format(string format, params object[] args) => global::SmartFormat.Smart.Format(format, args);
    }
}

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    // Declares the namespace that the project names in a using; nothing in it is called.
    public interface IVariable { }
}

namespace UnityEngine.Localization.PropertyVariants.TrackedProperties
{
    // Declares the namespace that the project names in a using; nothing in it is called.
    public interface ITrackedProperty { }
}
