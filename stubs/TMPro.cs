// Stand-in for the engine's text kit: text that is stored, not drawn, and input fields that the
// host types into.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        /// <summary>
        /// Stand-in only: every line is drawn this high.
        /// </summary>
        public const float LINE_HEIGHT = 20f;

        public string text = "";

        public void SetText(string value) { text = value; }
        public void SetText(char[] value) { text = new string(value); }

        public float preferredHeight
        {
            get { return text.Length == 0 ? 0 : LINE_HEIGHT * text.Split('\n').Length; }
        }

        public void ForceMeshUpdate(bool ignoreActiveState = false) { }
    }

    public class TMP_InputField : MonoBehaviour
    {
        public enum ContentType { Standard = 0, IntegerNumber = 2 }

        public class SubmitEvent : UnityEngine.Events.UnityEvent<string> { }

        string value = "";
        public TextMeshProUGUI textComponent;
        public ContentType contentType;
        public Graphic placeholder;
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>
        /// Setting text from code fires nothing, as in the engine; the text component shows it.
        /// </summary>
        public string text
        {
            get { return value; }
            set
            {
                this.value = value;
                if (textComponent != null)
                {
                    textComponent.text = value;
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData) { }

        /// <summary>
        /// Stand-in only: what a user typing into the field and leaving it does. Only what the
        /// content type allows is kept.
        /// </summary>
        public void Type(string typed)
        {
            if (contentType == ContentType.IntegerNumber)
            {
                string kept = "";
                foreach (char c in typed)
                {
                    if (char.IsAsciiDigit(c) || (c == '-' && kept.Length == 0))
                    {
                        kept += c;
                    }
                }
                typed = kept;
            }
            text = typed;
            onEndEdit.Invoke(text);
        }
    }
}
