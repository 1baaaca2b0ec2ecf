/*
 * Attaches to a Button and, on click, passes its stored button number to the callback given
 * through Init; with no callback, a click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class MenuButtonContents : MonoBehaviour
{
	[SerializeField]
	private int m_ButtonNum;

	private Text m_ButtonText;
	private System.Action<int> m_OnClick;

	public int buttonNum
	{
		get { return m_ButtonNum; }
		set { m_ButtonNum = value; }
	}

	public Button button { get; private set; }

	public string buttonText
	{
		get
		{
			var text = TryGetButtonText();
			return text != null ? text.text : string.Empty;
		}
		set
		{
			var text = TryGetButtonText();
			if (text != null)
				text.text = value;
		}
	}

	public int ButtonTextFontSize
	{
		set
		{
			var text = TryGetButtonText();
			if (text != null)
				text.fontSize = value;
		}
	}

	void Awake()
	{
		this.button = GetComponent<Button>();
		this.button.onClick.AddListener(this.OnClick);
	}

	/// <summary>
	/// The first Text found among the children is cached. If there is none, buttonText reads as
	/// empty and the setters do nothing.
	/// </summary>
	private Text TryGetButtonText()
	{
		if (m_ButtonText == null)
			m_ButtonText = GetComponentInChildren<Text>();
		return m_ButtonText;
	}

	public void Init(System.Action<int> onClick)
	{
		this.m_OnClick = onClick;
	}

	private void OnClick()
	{
		if (this.m_OnClick != null)
			this.m_OnClick(this.m_ButtonNum);
	}
}
