/*
 * Sets up one army button. It counts how many chapters are unlocked, tags the button with its
 * index, and picks the character and name sprites from the atlas by the union id. It then lights
 * the first progressLength number images with the enabled sprite set and shows the rest with the
 * disabled set.
 */
using UnityEngine;


public class ArmySelectItem : MonoBehaviour
{
	const string CHARA_FORMAT = "img_thum_{0:D2}";
	const string ARMY_NAME_FORMAT = "img_obi_{0:D2}";
	const string ENBALE_NUM_FORMAT = "img_fontact_{0:D2}";
	const string DISABLE_NUM_FORMAT = "img_font_{0:D2}";

	[Header("--角色縮圖")]
	[SerializeField]
	UnityEngine.UI.Image	m_CharaImage;

	[Header("--軍勢名稱圖像")]
	[SerializeField]
	UnityEngine.UI.Image	m_ArmyName;

	[Header("--話數的父物件")]
	[SerializeField]
	Transform	m_NumsRoot;
	/// <summary>
	/// Filled once, on the first Init, from the children of m_NumsRoot in hierarchy order. Image i
	/// shows number i+1.
	/// </summary>
	UnityEngine.UI.Image[]	m_NumImages;

	UnityUIAtlas m_Atlas;

	/// <summary>
	/// Init only adds to this and never resets it.
	/// </summary>
	public int progressLength{get;private set;}

	public void Init(int _index,Data_MainStory data,UnityUIAtlas _atlas)
	{
		for( int i=0; i<data.chapter.Count; i++ )
		{
			// Only a chapter's first story decides whether it counts as unlocked, so each chapter
			// must hold at least one story.
			if(
				data.chapter[i].story[0].lockType == Data_MainStory.eLockType.Open ||
				data.chapter[i].story[0].lockType == Data_MainStory.eLockType.NextOpen
			)
			{
				progressLength++;
			}
		}

		m_Atlas = _atlas;
		GetComponent<MenuButtonContents>().buttonNum = _index;
		if( m_NumImages == null )
		{
			m_NumImages = m_NumsRoot.GetComponentsInChildren<UnityEngine.UI.Image>();
		}

		m_CharaImage.SetSprite( m_Atlas, string.Format( CHARA_FORMAT, data.mstUnionID ), false );
		m_ArmyName.SetSprite( m_Atlas, string.Format( ARMY_NAME_FORMAT, data.mstUnionID ), false );

		for( int i=0; i<m_NumImages.Length; i++ )
		{
			// With progressLength 3 and five images, numbers 1–3 use the enabled format and 4–5
			// the disabled one; {0:D2} pads to two digits, giving "01".
			string format = (i<progressLength) ? ENBALE_NUM_FORMAT : DISABLE_NUM_FORMAT;
			m_NumImages[i].SetSprite( m_Atlas, string.Format( format, (i+1) ), false );
		}
	}
}
