// Stand-in for TextMesh Pro: TMP_Text / TextMeshProUGUI / TextMeshPro (text and its look, held, not drawn),
// TMP_InputField (text with onValueChanged, focus through selection with onSelect/onDeselect, onEndEdit,
// onSubmit, content type and character limit), TMP_FontAsset and the alignment/style enums.
using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224,
        Converted = 65535,
    }
    [Flags] public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }
    public enum TextWrappingModes { NoWrap, Normal, PreserveWhitespace, PreserveWhitespaceNoWrap }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] float m_fontSize = 36f;
        [SerializeField] TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] TMP_FontAsset m_fontAsset;
        [SerializeField] bool m_isRichText = true;
        [SerializeField] bool m_enableAutoSizing;
        [SerializeField] float m_fontSizeMin = 18f;
        [SerializeField] float m_fontSizeMax = 72f;
        [SerializeField] bool m_enableWordWrapping = true;
        [SerializeField] TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField] float m_characterSpacing;
        [SerializeField] float m_lineSpacing;
        [SerializeField] int m_maxVisibleCharacters = 99999;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string format, float arg0) => text = FormatNumbers(format, arg0);
        public void SetText(string format, float arg0, float arg1) => text = FormatNumbers(format, arg0, arg1);
        public void SetText(StringBuilder sb) => text = sb?.ToString();
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public float fontSizeMin { get => m_fontSizeMin; set => m_fontSizeMin = value; }
        public float fontSizeMax { get => m_fontSizeMax; set => m_fontSizeMax = value; }
        public bool enableAutoSizing { get => m_enableAutoSizing; set => m_enableAutoSizing = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public bool richText { get => m_isRichText; set => m_isRichText = value; }
        public bool enableWordWrapping { get => m_enableWordWrapping; set => m_enableWordWrapping = value; }
        /// <summary>
        /// Only Normal or NoWrap ever reads back here, because the value is kept as one word-wrap
        /// flag: setting PreserveWhitespace reads back as Normal. TextMesh Pro keeps whichever
        /// wrapping mode was set.
        /// </summary>
        public TextWrappingModes textWrappingMode { get => m_enableWordWrapping ? TextWrappingModes.Normal : TextWrappingModes.NoWrap; set => m_enableWordWrapping = value != TextWrappingModes.NoWrap && value != TextWrappingModes.PreserveWhitespaceNoWrap; }
        public TextOverflowModes overflowMode { get => m_overflowMode; set => m_overflowMode = value; }
        public float characterSpacing { get => m_characterSpacing; set => m_characterSpacing = value; }
        public float lineSpacing { get => m_lineSpacing; set => m_lineSpacing = value; }
        public int maxVisibleCharacters { get => m_maxVisibleCharacters; set => m_maxVisibleCharacters = value; }
        /// <summary>
        /// In this stub the face colour is the graphic's vertex colour. In TextMesh Pro it is a
        /// separate colour held on the font material.
        /// </summary>
        public Color32 faceColor { get => color; set => color = value; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        [SerializeField] Material m_sharedMaterial;
        [EngineState] Material m_fontMaterialInstance;
        /// <summary>The material shared with the font asset.</summary>
        public Material fontSharedMaterial
        {
            // Each text builds its own new material from the distance-field shader the first time
            // this is read. In TextMesh Pro this returns the material of the assigned font asset,
            // which many texts share.
            get => m_sharedMaterial ??= new Material(Shader.Find("TextMeshPro/Distance Field")) { name = (m_fontAsset != null ? m_fontAsset.name : "LiberationSans SDF") + " Material" };
            set { m_sharedMaterial = value; m_fontMaterialInstance = null; }
        }
        /// <summary>This text's own copy of the font material, made on first use.</summary>
        public Material fontMaterial
        {
            get => m_fontMaterialInstance ??= new Material(fontSharedMaterial) { name = fontSharedMaterial.name + " (Instance)" };
            set { m_fontMaterialInstance = value; }
        }
        public override Material material { get => fontMaterial; set => fontMaterial = value; }
        /// <summary>
        /// This is empty here, so no mesh or text info is ever built. TextMesh Pro regenerates the
        /// text mesh on this call.
        /// </summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }

        /// <summary>The text without rich-text tags.</summary>
        public string GetParsedText() => m_isRichText ? Regex.Replace(m_text ?? "", "<[^>]*>", "") : m_text;

        static string FormatNumbers(string format, params float[] args) =>
            Regex.Replace(format ?? "", @"\{(\d)(?::(\d+))?\}", m =>
            {
                var i = m.Groups[1].Value[0] - '0';
                if (i >= args.Length) return m.Value;
                return m.Groups[2].Success ? args[i].ToString("F" + m.Groups[2].Value) : args[i].ToString();
            });
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The 3D (mesh) text component.</summary>
    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] TMP_Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] bool m_ReadOnly;
        [SerializeField] protected string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] SelectionEvent m_OnDeselect = new SelectionEvent();
        [EngineState] bool m_Focused;

        public TMP_Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }
        public LineType lineType { get => m_LineType; set => m_LineType = value; }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); } }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public bool isFocused => m_Focused;
        public int caretPosition { get; set; }
        public float pointSize { get => m_TextComponent != null ? m_TextComponent.fontSize : 0; set { if (m_TextComponent != null) m_TextComponent.fontSize = value; } }

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public SelectionEvent onSelect { get => m_OnSelect; set => m_OnSelect = value; }
        public SelectionEvent onDeselect { get => m_OnDeselect; set => m_OnDeselect = value; }

        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);

        void SetText(string value, bool sendCallback)
        {
            var v = Validate(value ?? "");
            if (v == m_Text) { UpdateLabel(); return; }
            m_Text = v;
            caretPosition = m_Text.Length;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        /// <summary>Keeps what the content type allows, within the character limit.</summary>
        string Validate(string s)
        {
            if (!multiLine) s = s.Replace("\n", "").Replace("\r", "");
            var sb = new StringBuilder();
            foreach (var ch in s)
            {
                bool ok = m_ContentType switch
                {
                    ContentType.IntegerNumber => char.IsDigit(ch) || (ch == '-' && sb.Length == 0),
                    ContentType.DecimalNumber => char.IsDigit(ch) || (ch == '-' && sb.Length == 0) || (ch == '.' && !sb.ToString().Contains('.')),
                    ContentType.Pin => char.IsDigit(ch),
                    ContentType.Alphanumeric => char.IsLetterOrDigit(ch),
                    _ => true,
                };
                if (ok) sb.Append(ch);
            }
            var r = sb.ToString();
            if (m_CharacterLimit > 0 && r.Length > m_CharacterLimit) r = r.Substring(0, m_CharacterLimit);
            return r;
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        void Awake() => UpdateLabel();

        /// <summary>Focuses the field for typing.</summary>
        public void ActivateInputField()
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            m_Focused = true;
            caretPosition = m_Text.Length;
        }
        /// <summary>Typing ends: onEndEdit is raised with the text.</summary>
        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            ActivateInputField();
        }
        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            m_OnDeselect.Invoke(m_Text);
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }
        /// <summary>Enter: onSubmit and the edit ends.</summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!m_Focused) { ActivateInputField(); return; }
            m_OnSubmit.Invoke(m_Text);
            DeactivateInputField();
        }
        public virtual void OnCancel(BaseEventData eventData) => DeactivateInputField();
        protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }
    }
}
