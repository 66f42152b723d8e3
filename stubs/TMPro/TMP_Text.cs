// Stand-in for TextMeshPro's text components (TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro): they keep their text and settings; nothing is drawn.
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Left = 513,
        Center = 514,
    }

    public class TMP_TextInfo
    {
        public int lineCount;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_fontSizeMax = 72f;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.Left;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public virtual Material fontSharedMaterial { get => m_sharedMaterial; set => m_sharedMaterial = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public float fontSizeMax { get => m_fontSizeMax; set => m_fontSizeMax = value; }
        public bool enableAutoSizing { get => m_enableAutoSizing; set => m_enableAutoSizing = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }

        public float alpha
        {
            get => color.a;
            set { Color c = color; c.a = value; color = c; }
        }

        /// <summary>
        /// Built fresh on each read and counts only '\n' breaks; TMP's shared textInfo also counts
        /// lines made by wrapping.
        /// </summary>
        public TMP_TextInfo textInfo => new TMP_TextInfo { lineCount = string.IsNullOrEmpty(m_text) ? 0 : m_text.Split('\n').Length };

        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
        public void SetText(string sourceText, float arg0) => SetText(sourceText, arg0, 0f);
        public void SetText(string sourceText, float arg0, float arg1)
        {
            text = Regex.Replace(sourceText ?? "", @"\{([01])(?::(\d+))?\}", m =>
            {
                float v = m.Groups[1].Value == "0" ? arg0 : arg1;
                string decimals = m.Groups[2].Success ? "F" + m.Groups[2].Value : null;
                return decimals == null ? v.ToString(CultureInfo.InvariantCulture) : v.ToString(decimals, CultureInfo.InvariantCulture);
            });
        }

        public void ForceMeshUpdate() { }

        public Vector2 GetPreferredValues() => Measure();
        public Vector2 GetRenderedValues(bool onlyVisibleCharacters) => Measure();

        /// <summary>
        /// Half the font size per character of the longest line by one font size per line, so
        /// "ab\ncde" at 36 gives (54, 72); TMP measures real glyphs.
        /// </summary>
        Vector2 Measure()
        {
            if (string.IsNullOrEmpty(m_text)) return Vector2.zero;
            string[] lines = m_text.Split('\n');
            int longest = 0;
            foreach (string line in lines) if (line.Length > longest) longest = line.Length;
            return new Vector2(longest * m_fontSize * 0.5f, lines.Length * m_fontSize);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_FontAsset : ScriptableObject
    {
        public System.Collections.Generic.List<TMP_FontAsset> fallbackFontAssetTable = new System.Collections.Generic.List<TMP_FontAsset>();
    }
}
