// Stand-in for NaughtyAttributes: inspector attributes; they carry their arguments and do nothing else.
using System;

namespace NaughtyAttributes
{
    /// <summary>
    /// Only these values exist in this stub, while NaughtyAttributes' EColor also names Clear,
    /// White, Red, Blue and other colours.
    /// </summary>
    public enum EColor { Gray, Black }
    public enum EButtonEnableMode { Always }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition) { Condition = condition; }
        public string Condition { get; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition) { Condition = condition; }
        public string Condition { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        /// <summary>
        /// enabledMode is dropped here, while NaughtyAttributes keeps it so a button can be enabled
        /// only in the editor or only in play mode.
        /// </summary>
        public ButtonAttribute(string text = null, EButtonEnableMode enabledMode = EButtonEnableMode.Always) { Text = text; }
        public string Text { get; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HorizontalLineAttribute : Attribute
    {
        public HorizontalLineAttribute(float height = 2f, EColor color = EColor.Gray) { Height = height; Color = color; }
        public float Height { get; }
        public EColor Color { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class MinValueAttribute : Attribute
    {
        public MinValueAttribute(float minValue) { MinValue = minValue; }
        public float MinValue { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ShowAssetPreviewAttribute : Attribute
    {
        public ShowAssetPreviewAttribute(int width = 64, int height = 64) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ShowNonSerializedFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class AllowNestingAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class ExpandableAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class ResizableTextAreaAttribute : Attribute { }
}
