// Stand-in for the Unity engine (UnityEngine.UI.Dropdown): plain headless version for this project.
// The list never opens; value selects an option, shows it in the caption and raises onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        protected Dropdown()
        {
        }

        public Text captionText
        {
            get => m_CaptionText;
            set => m_CaptionText = value;
        }

        public List<OptionData> options
        {
            get => m_Options;
            set
            {
                m_Options = value ?? new List<OptionData>();
                RefreshShownValue();
            }
        }

        public int value
        {
            get => m_Value;
            set
            {
                int newValue = Mathf.Clamp(value, 0, Math.Max(0, m_Options.Count - 1));
                if (m_Value == newValue)
                {
                    return;
                }
                m_Value = newValue;
                RefreshShownValue();
                m_OnValueChanged.Invoke(newValue);
            }
        }

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public void AddOptions(List<OptionData> newOptions)
        {
            m_Options.AddRange(newOptions);
            RefreshShownValue();
        }

        public void AddOptions(List<string> newOptions)
        {
            foreach (string option in newOptions)
            {
                m_Options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                // When value is past the last option the caption is emptied here; Unity's shows
                // the last option instead.
                m_CaptionText.text = m_Value < m_Options.Count ? (m_Options[m_Value].text ?? "") : "";
            }
        }
    }
}
