/*
 * Builds a page of tappable banner images under a parent object and opens a banner's link when it
 * is tapped. Init and InitNotPage both clear the previous children, keep the banner list and
 * callback, and start a coroutine that loads each distinct image path once and creates one image
 * button per entry, in list order. Each button's number is its list index, and OnBannerTap uses
 * that index to read the link. Only Init's coroutine also resets the page pointer and jumps to
 * page 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//バナー一覧ページ
public class MenuBannerList : MonoBehaviour {

	//バナー生成場所
	[Header("---Banner產生處")]
	[SerializeField]
	private MenuButtonGroup m_ButtonGroup;

	//バナー生成場所
	[Header("---Banner產生處")]
	[SerializeField]
	private GameObject m_ButtonParent;
	[SerializeField]
	private PagingGrid m_PageGridLayout;
	[SerializeField]
	private PagePointerSwitch m_PagePointer;

	//バナー情報保持
	private List<Data_Banner> m_BannerDataList;

	//ボタン押下時情報返却用
	private System.Action<int> m_Callback;

	//ダウンロードした画像のリスト
	private Dictionary<string, Sprite> m_SpriteDic;

	//ページング取得関数
	public PagingGrid GetPagingGrid
	{
		get { return m_PageGridLayout; }
	}

	void Start()
	{
		// Subscribed once here rather than in Init, so repeated Init calls do not add duplicate
		// handlers.
		m_ButtonGroup.onClickEvent += OnBannerTap;
	}

	/// <summary>
	/// ページ変更時フリック
	/// </summary>
	public void LeftFlick()
	{
		//ページめくりSE
		SoundManager.PlaySE( 4u );
		m_PageGridLayout.ShiftPage( -1 );
	}
	public void RightFlick()
	{
		//ページめくりSE
		SoundManager.PlaySE( 4u );
		m_PageGridLayout.ShiftPage( 1 );
	}

	//初期化
	public void Init( List<Data_Banner> _list, System.Action<int> _callback )
	{
		//親ページが複数表示され続けるため、前回開いた時の差分を落とす
		if( m_ButtonParent.transform.childCount != 0 )
		{
			// Destroy is deferred until the end of the frame, so childCount stays fixed during
			// this loop and every child index remains valid.
			for( int i = 0; i < m_ButtonParent.transform.childCount; i++ )
			{
				Destroy( m_ButtonParent.transform.GetChild( i ).gameObject );
			}
		}

		//リスト保持
		m_BannerDataList = _list;

		//コールバック保持
		m_Callback = _callback;

		//ソース名の保持
		m_SpriteDic = new Dictionary<string, Sprite>();

		//バナー生成
		StartCoroutine( CreateInitSet() );
	}
	//初期化
	public void InitNotPage( List<Data_Banner> _list, System.Action<int> _callback )
	{
		//親ページが複数表示され続けるため、前回開いた時の差分を落とす
		if( m_ButtonParent.transform.childCount != 0 )
		{
			for( int i = 0; i < m_ButtonParent.transform.childCount; i++ )
			{
				Destroy( m_ButtonParent.transform.GetChild( i ).gameObject );
			}
		}

		//リスト保持
		m_BannerDataList = _list;

		//コールバック保持
		m_Callback = _callback;

		//ソース名の保持
		m_SpriteDic = new Dictionary<string, Sprite>();

		//バナー生成
		StartCoroutine( Create() );
	}

	//バナー生成処理
	private IEnumerator Create()
	{
		// Images are cached by path in m_SpriteDic, so two entries with the same ImagePath load
		// once and share a sprite. The lookup after the load needs the load callback to have added
		// the key.
		for( int i = 0; i < m_BannerDataList.Count; i++ )
		{
			//ダウンロード済の場合は実施しない
			if( m_SpriteDic.ContainsKey( m_BannerDataList[i].ImagePath ) == false )
			{
				//バナー画像ロード
				yield return ResourceLoad.LoadBannerTexture( m_BannerDataList[i].ImagePath, ( ukey, obj, sp ) =>
				{
					//画像保持
					m_SpriteDic.Add( m_BannerDataList[i].ImagePath, sp );
				} );
			}

			//バナーの生成処理
			CreateBannerItem( i, m_SpriteDic[m_BannerDataList[i].ImagePath] );
		}
		m_ButtonGroup.ResetChildReference();
	}

	//バナー生成処理
	private IEnumerator CreateInitSet()
	{
		// Same caching as Create: a path already in m_SpriteDic is not loaded again, and the
		// indexer after the load needs the callback to have stored the sprite.
		for( int i = 0; i < m_BannerDataList.Count; i++ )
		{
			//ダウンロード済の場合は実施しない
			if( m_SpriteDic.ContainsKey( m_BannerDataList[i].ImagePath ) == false )
			{
				//バナー画像ロード
				yield return ResourceLoad.LoadBannerTexture( m_BannerDataList[i].ImagePath, ( ukey, obj, sp ) =>
				{
					//画像保持
					m_SpriteDic.Add( m_BannerDataList[i].ImagePath, sp );
				} );
			}

			//バナーの生成処理
			CreateBannerItem( i, m_SpriteDic[m_BannerDataList[i].ImagePath] );
		}
		m_ButtonGroup.ResetChildReference();

		m_PagePointer.Init();
		// Runs only after every banner exists, so page 0 is set on the full grid.
		m_PageGridLayout.SetPage( 0 );
	}

	//バナー生成処理
	private void CreateBannerItem( int _num , Sprite _sp)
	{
		//生成先を確保
		var obj = new GameObject( "Banner_" + _num.ToString() );
		Util.Attach( m_ButtonParent, obj );
		// buttonNum is set to the list index, which OnBannerTap later uses to index
		// m_BannerDataList.
		var buttonClass = obj.AddComponent<MenuButtonContents>();
		Image img = obj.AddComponent<Image>();

		//パラメータ挿入
		buttonClass.buttonNum = _num;
		img.sprite = _sp;
	}

	//バナーをクリックした時のコールバック
	private void OnBannerTap( int _num )
	{
		//企業画面のコールバックを呼ぶ
		if( m_Callback != null )
		{
			// The callback receives the tapped index before the link transition is requested.
			m_Callback( _num );
		}

		//リンク遷移
		ApplicationLayerManager.CatchTransMessageSB( m_BannerDataList[_num].LinkUrl );
	}

}
