using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 回復アイテム詳細
/// </summary>
public class PopupRecoveryItem : MonoBehaviour 
{
	[SerializeField]
	private Image			m_ItemImage = null;				// アイテム画像
	[SerializeField]
	private Text			m_ItemNum = null;				// アイテム数
	[SerializeField]
	private Image			m_ButtonImage = null;			// ボタンのイメージ画像
	[SerializeField]
	private Sprite[]		m_ButtonSprites = null;			// ボタンの画像(ページ遷移用、残り回復用)
	[SerializeField]
	private MenuButtonContents	m_Button = null;			// ボタン関数など
	ulong					m_uKey = 0;						// ユニークキー
	Coroutine				m_LoadSprite = null;			// 画像ロードコルーチン
	
	/// <summary>
	/// 初期化
	/// ----- 引数 -----
	/// _buttonNum	:ボタン配置と位置をずらす値
	/// _itemID		:アイテムID
	/// _itemNum	:アイテム数
	/// _isStone	:true	= 遷移用画像
	///				:false	= 回復用画像
	/// ----------------
	/// </summary>
	public void Init( int _buttonNum, uint _itemID, int _itemNum, bool _isStone )
	{
		gameObject.SetActive( true );
		m_Button.buttonNum = _buttonNum;

		// LoadSprite
		if( m_LoadSprite != null )
		{
			// A new Init cancels the previous load so an older icon cannot overwrite the newer
			// one.
			StopCoroutine( m_LoadSprite );
		}
		m_LoadSprite = StartCoroutine( ResourceLoadSprite( _itemID ) );

		// アイテム数反映
		m_ItemNum.text = Util.ThousandsSep( _itemNum );

		// ボタン画像反映
		if( _isStone )
		{
			// Index 0 is the page-move image and index 1 the recover image, so the array needs at
			// least two sprites.
			m_ButtonImage.sprite = m_ButtonSprites[ 0 ];
		}
		else
		{
			m_ButtonImage.sprite = m_ButtonSprites[ 1 ];
		}
	}

	/// <summary>
	/// アイテム画像ロード
	/// </summary>
	/// <returns></returns>
	private IEnumerator ResourceLoadSprite( uint _itemID )
	{
		Sprite sprite = null;
		yield return ResourceLoad.LoadItemTexture( _itemID , (ukey , obj , sp )=>
		{
			sprite		= sp;
			m_uKey		= ukey;
		} );
		
		m_ItemImage.sprite		= sprite;
		// Clearing the handle after the load stops a later Init from stopping a coroutine that has
		// already finished.
		m_LoadSprite			= null;
	}

	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy()
	{
		// Only the key of the last completed load is released; a load that was stopped midway
		// leaves m_uKey unchanged.
		ResourceLoad.Unload( m_uKey );
	}
}
