// Stand-in for the Unity engine (UnityEngine.UI.InputField): plain headless version for this project.
// Setting text shows it in the text component and raises onValueChanged; the host raises onEndEdit after typing.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] protected string m_Text = "";
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        protected InputField()
        {
        }

        public string text
        {
            get => m_Text;
            set
            {
                string newText = value ?? "";
                // Only the character limit is applied here; Unity's setter also strips null
                // characters, drops newlines and tabs in single-line fields, and applies character
                // validation.
                if (m_CharacterLimit > 0 && newText.Length > m_CharacterLimit)
                {
                    newText = newText.Substring(0, m_CharacterLimit);
                }
                if (m_Text == newText)
                {
                    return;
                }
                m_Text = newText;
                if (m_TextComponent != null)
                {
                    m_TextComponent.text = newText;
                }
                m_OnValueChanged.Invoke(newText);
            }
        }

        public Text textComponent
        {
            get => m_TextComponent;
            set => m_TextComponent = value;
        }

        public int characterLimit
        {
            get => m_CharacterLimit;
            set => m_CharacterLimit = Math.Max(0, value);
        }

        public OnChangeEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public SubmitEvent onEndEdit
        {
            get => m_OnEndEdit;
            set => m_OnEndEdit = value;
        }
    }
}
