/*
 * Fills one tips page from a MasterTips record. Records of text type 1 show a character's name,
 * description and details, with the title colour chosen by union id; other records show a tips
 * title and text. The optional text fields, the character image and the crest are filled only when
 * they are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsPageItem : MonoBehaviour
{
	[SerializeField]
	private Text				m_TitleText;
	[SerializeField]
	private Text				m_CVText;
	[SerializeField]
	private Text				m_IllustratorText;
	[SerializeField]
	private Text				m_AgeText;
	[SerializeField]
	private Text				m_HeightText;
	[SerializeField]
	private Text				m_FavoriteFoodText;
	[SerializeField]
	private Text				m_TipsText;
	[SerializeField]
	private Image				m_CharaImage;
	
	[SerializeField]
	private Image				m_FamilyCrest;
	[SerializeField]
	private UnityUIAtlas		m_CrestAtlas;
	
	/// <summary>
	/// Title colours, indexed by union id minus one.
	/// </summary>
	private static readonly Color[] armyColors = {
		UtilColor.HexadecimalToColor( 0x8744A0 ),
		UtilColor.HexadecimalToColor( 0xA26A21 ),
		UtilColor.HexadecimalToColor( 0x006EA5 ),
		UtilColor.HexadecimalToColor( 0xAE3050 ),
		UtilColor.HexadecimalToColor( 0xA2511E ),
		UtilColor.HexadecimalToColor( 0x495BA3 ),
		UtilColor.HexadecimalToColor( 0x1E94A2 ),
		
	};
	
	public void Init( MasterTips master )
	{
		// The title and tips text are always assigned, so they must be wired in the inspector.
		m_TitleText.text = master.dl_txt_type == 1 ? master.chara_name : master.tips_title;
		if (m_CVText != null)
		{
			m_CVText.text = master.chara_voice_actor;
		}
		if (m_IllustratorText != null)
		{
			m_IllustratorText.text = master.chara_illustrator;
		}
		if (m_AgeText != null)
		{
			m_AgeText.text = master.chara_age;
		}
		if (m_HeightText != null)
		{
			m_HeightText.text = master.chara_height;
		}
		if (m_FavoriteFoodText != null)
		{
			m_FavoriteFoodText.text = master.chara_favorite_food;
		}
		m_TipsText.text = master.dl_txt_type == 1 ? master.chara_desc : master.tips_desc;

		//所属アーミー登録し、ページ色を変更
		if (master.dl_txt_type == 1)
		{
			// Out-of-range ids are clamped to the ends; e.g. union 0 uses the first colour and
			// union 9 uses index 6, the last.
			int idx = (int)Mathf.Clamp((master.mst_union_id - 1), 0, armyColors.Length - 1);
			m_TitleText.color = armyColors[idx];
		}
		
		if (m_FamilyCrest != null)
		{
			// The crest is set for every record type, then drawn at half alpha.
			Global.SetFamilyCrestSprite(m_CrestAtlas, m_FamilyCrest, master.mst_union_id, true);
			m_FamilyCrest.SetAlpha(0.5f);
		}
	}

	public void SetCharaImage(Sprite sprite)
	{
		if (m_CharaImage != null)
		{
			m_CharaImage.sprite = sprite;
		}
	}
}
