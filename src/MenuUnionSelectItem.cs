/*
 * Fills one union page with the union name, a description and either a key visual or a standing
 * character, and forwards its button press to a stored callback. Init is the first-selection form
 * and InitUnionMove the move form; each one replaces the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

//内部ページ項目
public class MenuUnionSelectItem : MonoBehaviour {

	//どちらのイベントタイプか

	public enum eEventArmyType
	{
		/// <summary>
		/// Cast from Data_SupporterUnionMove.unionmove_type. Select leaves the button label
		/// unchanged.
		/// </summary>
		Select = 0,
		Ever = 1,
		Secret = 2
	}

	/// <summary>
	/// The localized union name fills {0} and is followed by a smaller rich-text suffix.
	/// </summary>
	private static readonly string ARMY_NAME_FORMAT = "{0}<size=30>軍</size>";
	private static readonly string ARMY_STAY_FORMAT = "union_battle_stay_button";
	private static readonly string ARMY_MOVE_FORMAT = "union_battle_move_button";

	//---------------------------------
	//戦闘イベントの際追加
	[Header("--鍵盤圖像")]
	[SerializeField]
	private Image m_KeyImage;

	//軍勢名
	[Header("--軍勢名稱")]
	[SerializeField]
	private Text m_ArmyNameText;

	//軍勢説明
	[Header("--軍勢說明")]
	[SerializeField]
	private Text m_DiscText;

	//ボタンデスクリプション
	[Header("--選擇確定按鈕文字")]
	[SerializeField]
	private Text m_ButtonText;
	//たち絵出力先
	[Header("--角色路徑")]
	[SerializeField]
	private Transform m_CharaRoot;

	//コールバック
	private System.Action m_Callback;

	//表情
	private int m_Face ;

	//縮尺
	private int m_Form = 2;

	//位置調整
	private Vector3 m_EverOrSecretCharaPos = new Vector3( 0, -200, 0 );

	//初期化
	public void Init( uint _armyID, Sprite _keySprite ,System.Action _callback, Data_SupporterUnionMove data = null)
	{
		//コールバック保持
		m_Callback = _callback;

		//軍勢の名前の取得
		var armyName = GlobalText.GetText( "common_union_" + _armyID.ToString(), "");
		// The description that follows uses the server text when data is given; otherwise it uses
		// the localized union_description_ key for the army id.
		m_ArmyNameText.text = string.Format( ARMY_NAME_FORMAT, armyName );

		//選択した軍勢説明
		m_DiscText.text = ( data == null ) ? GlobalText.GetText( "union_description_" + _armyID.ToString(), "" ) : data.supporter_union_desc;

		//クリエイトしたリソースをキック
		m_KeyImage.sprite = _keySprite;
	}

	//移動用初期化
	public void InitUnionMove( uint _armyID, StoryChara _storyChara ,System.Action _callback, Data_SupporterUnionMove data )
	{
		//コールバック保持
		m_Callback = _callback;

		//キービジュアルを外す
		m_KeyImage.gameObject.SetActive( ( m_KeyImage.sprite != null ));

		var armyName = GlobalText.GetText( "common_union_" + _armyID.ToString(), "" );
		m_ArmyNameText.text = string.Format( ARMY_NAME_FORMAT, armyName );

		//イベントタイプ別の表示変更
		EventDisplay( data );

		//キャラを作る
		StandChara( _storyChara );
	}

	/// <summary>
	/// イベントタイプ別処理
	/// </summary>
	/// <param name="data"></param>
	private void EventDisplay( Data_SupporterUnionMove data  )
	{
		//変換
		var eventArmyType = (eEventArmyType)data.unionmove_type;

		//説明変更
		m_DiscText.text = data.unionmove_text;
		// Only unionmove_type 1 and 2 change the button label; other values keep whatever text it
		// already has.
		switch( eventArmyType )
		{
		//留まり場合
		case eEventArmyType.Ever:
			m_ButtonText.text = GlobalText.GetText( ARMY_STAY_FORMAT, "留下");
			break;
		//移動場合
		case eEventArmyType.Secret:
			m_ButtonText.text = GlobalText.GetText( ARMY_MOVE_FORMAT, "遷移");
			break;
		}

	}

	/// <summary>
	/// キャラを表示する
	/// </summary>
	///  <param name="_storyChara">キービジュアル画像</param>
	private void StandChara( StoryChara _storyChara  )
	{
		//たち絵を親に移動
		_storyChara.transform.SetParent( m_CharaRoot, true );
		// SetParent keeps the world position, then Show places the character with face 0, form 2
		// and offset (0, -200, 0).
		_storyChara.Show( m_Face, m_EverOrSecretCharaPos, m_Form );
	}

	//ボタンを押す
	public void OnClickButton()
	{
		//画面ごとのコールバックを呼ぶ
		if( m_Callback != null )
		{
			// Does nothing if neither Init method has stored a callback yet.
			m_Callback();
		}
	}
}
