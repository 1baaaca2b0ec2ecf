/*
 * Shows story stills in pages of six, reusing six item objects: the template item plus five
 * clones. Init reads the starting page, builds the items and requests story/stillList; the full
 * list is kept, and PopupStillFilter.RunFilter derives the shown list from it. UpdateStillItem
 * loads the sprites for the current page, fills or hides each slot, and then releases the previous
 * page's resources. The arrows change the page, the filter popup replaces the shown list, and
 * tapping a book opens that still's story scene.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MenuStillStory : BaseMenu {
	const string TXT_KEY_TITLE		= "stillstory_title";
	const string TXT_KEY_BTN		= "common_filter";
	const string TXT_KEY_SLASH		= "common_symbol_slash";
	const string TXT_KEY_NON		= "stillstory_non_text";
	/// <summary>
	/// Slots per page and number of item objects; page p shows shown-list entries 6p through 6p+5.
	/// </summary>
	readonly int MAX_SHOW_CNT		= 6;

	[Header("--Banner按鈕")]
	[SerializeField]
	private MenuStillStoryItem m_Item;

	[Header("--目前的頁數文字")]
	[SerializeField]
	Text m_NowPagetext;

	[Header("--最高頁數文字")]
	[SerializeField]
	Text m_MaxPageText;

	[Header("--退回箭頭")]
	[SerializeField]
	Image m_BackArrow;

	[Header("--次進箭頭")]
	[SerializeField]
	Image m_NextArrow;

	[Header("--無符合條件時的顯示")]
	[SerializeField]
	GameObject m_NoneShowObj;

	[SerializeField]
	Text m_TxtFilterButton;

	[SerializeField]
	Text m_TxtSlash;

	[SerializeField]
	Text m_TxtNon;

	//顯示的Item列表
	List<Data_StillStory>		m_StillList;
	//顯示的Item列表
	List<Data_StillStory>		m_ShowStillList;
	//卡片的列表
	List<MenuStillStoryItem>	m_StillItemList;

	/// <summary>
	/// Zero-based page. OnClickBook also writes it to back_data, and Init reads it back from
	/// "page".
	/// </summary>
	int m_NowPageIdx;
    #region -----RESOURCES-----
    /// <summary>
    /// Resource keys and sprites for the current page, appended in slot order by LoadImage.
    /// </summary>
    List<ulong>					m_uKeyList;
	List<Sprite>				m_ImageList;
    #endregion

	//-------------------------------------------------
	//-------------------------------------------------
	void Start(){
		m_TxtFilterButton.text = GlobalText.GetText(TXT_KEY_BTN);
		m_TxtSlash.text = GlobalText.GetText(TXT_KEY_SLASH);
		m_TxtNon.text = GlobalText.GetText(TXT_KEY_NON);
	}
	//-------------------------------------------------
	//-------------------------------------------------
	public override void Init( Dictionary<string, object> hash ) {
		base.Init( hash );
		CommonUI.SetButtonLayout( CommonUI.eButtonLayout.LayoutA );
		CommonUI.ShowTitle( CommonUI.eMenuArea.Story,GlobalText.GetText(TXT_KEY_TITLE) );
		CommonUI.ShowHome();

		m_NowPageIdx = DataGetter.GetDicValue<int>( hash , "page");

		m_StillList = new List<Data_StillStory>();
		m_StillItemList = new List<MenuStillStoryItem>();
		m_ShowStillList = new List<Data_StillStory>();
		m_uKeyList = new List<ulong>();
		m_ImageList = new List<Sprite>();

		CreateStillObjects();
		APIReqest();

	}

	void APIReqest(){
		Api.Request( "story/stillList", null, (result) => {
			var resultlist = result as List<System.Object>;
			for(int ids = 0 ; ids < resultlist.Count;ids++){
				m_StillList.Add( new Data_StillStory(resultlist[ids]) );
			}
			// m_StillList keeps every still and only m_ShowStillList holds the filtered result;
			// OnClickFilter hands the full list to the popup.
			m_ShowStillList = PopupStillFilter.RunFilter(m_StillList);
			OnUpdate(()=>{ ScreenManager.FadeIn(); });
		}, null);
	}

	void CreateStillObjects(){

		// Slot 0 is the template itself and the others are copies attached under the same parent,
		// so m_StillItemList holds exactly MAX_SHOW_CNT items in slot order.
		for(int ids = 0 ; ids < MAX_SHOW_CNT;ids++){
			MenuStillStoryItem obj = m_Item;
			if(ids != 0){
				obj = GameObject.Instantiate(m_Item);
				Util.Attach(m_Item.transform.parent,obj.transform);
			}
			m_StillItemList.Add(obj);
		}
	}
	//-------------------------------------------------
	//-------------------------------------------------
	void OnUpdate( Action endcall = null ) {
		StartCoroutine( UpdateStillItem(endcall) );
	}
    IEnumerator UpdateStillItem(Action endcall) {

		ScreenManager.Loading.AddCount();
		ScreenManager.touchGuardEnable = true;

		// The old keys are set aside, not unloaded, until the new page has been loaded and
		// assigned, so the previous sprites remain on the items while loading.
		List<ulong> oldList = new List<ulong>(m_uKeyList);
		m_uKeyList.Clear();
		m_ImageList.Clear();

		//表示する枚数分読み出し　これが完了したら表示処理に移る
		for(int ids = 0 ; ids<MAX_SHOW_CNT ; ids++){
			// Example: page 2, slot 3 gives entry 15. Only slots with an entry load an image, and
			// these form an unbroken run from slot 0, so m_ImageList[ids] below matches slot ids.
			int itemIndex = ids + (MAX_SHOW_CNT * m_NowPageIdx);
			if(m_ShowStillList.Count > itemIndex){
				yield return StartCoroutine(LoadImage( m_ShowStillList[itemIndex].still_file_name ));
			}
		}
		for(int ids = 0 ; ids < MAX_SHOW_CNT;ids++){
			int itemIndex = ids + ( MAX_SHOW_CNT * m_NowPageIdx );
			// Each filled item gets its shown-list index, which OnClickBook uses to pick the
			// entry; slots past the end of the list are hidden.
			if(m_ShowStillList.Count > itemIndex){
				//終わったので表示処理
				m_StillItemList[ids].Init( itemIndex , m_ShowStillList[itemIndex] , m_ImageList[ids] , OnClickBook );
			}else{
				//存在しないのであれば非表示化
				m_StillItemList[ids].Hide();
			}
		}

		//表示済みのカードを削除する
		ScreenManager.Loading.SubCount();
		ResourceUnload(oldList);
		UpdateShowObj();
		ScreenManager.touchGuardEnable = false;
		if ( endcall != null ) { endcall(); }
	}
	//タイトル画像読み込み
	IEnumerator LoadImage(string _stillName){
		yield return StartCoroutine( ResourceLoad.LoadStoryStillTexture( _stillName , (ulong uKey , ResourceObj obj, Sprite sp)=>{
				m_uKeyList.Add(uKey);
				m_ImageList.Add(sp);
			}) );
	}


    /// <summary>
    /// The page count is the shown count divided by six, rounded up: 13 stills give 2 + 1 = 3
    /// pages, and 12 give 2. The next arrow shows while entries remain past the current page, and
    /// with no stills both page texts read 0.
    /// </summary>
    void UpdateShowObj(){
		//退避箭頭の表示制御
		m_BackArrow.enabled = ( m_NowPageIdx > 0 );
		//進む箭頭の表示制御
		m_NextArrow.enabled = ( m_ShowStillList.Count > (m_NowPageIdx+1) * MAX_SHOW_CNT );

		//最大ページの表示
		m_MaxPageText.text = ( m_ShowStillList.Count / MAX_SHOW_CNT + ( (m_ShowStillList.Count%MAX_SHOW_CNT) > 0 ? 1 : 0 ) ).ToString();
		m_NowPagetext.text = ( m_MaxPageText.text == "0" ) ? "0" : (m_NowPageIdx+1).ToString();

		//表示対象が存在しない場合のオブジェクト表示
		m_NoneShowObj.SetActive( (m_ShowStillList.Count <= 0) );
	}

	void ResourceUnload(List<ulong> list){
		for(int ids = 0 ; ids<list.Count;ids++){
			ResourceLoad.Unload( list[ids] );
		}
		SingletonMonoBehaviour<ResourceManager>.Instance.DidReceiveMemoryWarning("");
	}
	//-------------------------------------------------
	//-------------------------------------------------
	/// <summary>
	/// ページ変更用の矢印を押したら
	/// </summary>
	/// <param name="_num">indexオフセット</param>
	public void OnClickArrow(int _num){
		SoundManager.PlaySE(2);
		m_NowPageIdx += _num;
		OnUpdate();
	}
	/// <summary>
	/// フィルターボタンを押したら
	/// </summary>
	public void OnClickFilter(){
		SoundManager.PlaySE(2);
		PopupManager.ShowPopupStillFilter( m_StillList , OnUpdateFilter );
	}

	void OnUpdateFilter(List<Data_StillStory> _list){
		// The page resets to 0 because the new list may have fewer pages than the current index.
		m_NowPageIdx = 0;
		m_ShowStillList = _list;
		OnUpdate();
	}

	void OnClickBook(int _num){
		// _num is the shown-list index each item received in UpdateStillItem.
		Data_StillStory data = m_ShowStillList[_num];

		var dic = new Dictionary<string, object>();
		dic.Add("story_name", data.script_name);
		dic.Add("back_menu", eMenu.MenuStillStory);

		var backdata = new Dictionary<string, object>();
		backdata.Add("page",m_NowPageIdx);
		dic.Add("back_data",backdata);

		// Main-story stills first request story/selectMain for voice download data and may pass
		// through the download scene. Other stills stop the BGM and load the Story scene directly.
		if ( data.still_type == Data_StillStory.eStoryType.Story ){
			dic.Add("type",StoryScene.eStory_Type.MAIN);
			dic.Add("id",data.mst_union_id);
			dic.Add("story_id", data.story_voice_id);

			var ht = new Hashtable();
			ht["mstMainStoryID"] = data.mst_main_story_id;
			ht["mstUnionID"] = data.mst_union_id;
			ht["masterVersion"] = Global.master_version;

			Api.Request("story/selectMain", ht, _result=>{
				var result 		= new DataBase(_result);
				var voiceList 	= new Data_DownloadList(result.getValue<object>("voiceDownloadData"));

				ScreenManager.FadeOut(()=>{
					VoiceMangeUtil.CheckFilesUpdate(voiceList, (isUpdate) => {
						if(isUpdate){
							VoiceMangeUtil.MoveDLScene(voiceList, eScene.Story, dic);
						}else{
							UnitySceneManager.LoadScene(eScene.Story,dic);
						}
					});
				});
			},()=>{ return null; });

		}else{
			// Any type other than Awakeing is sent as SKINSHIP.
			dic.Add("type",(data.still_type == Data_StillStory.eStoryType.Awakeing) ? StoryScene.eStory_Type.AWAKENING : StoryScene.eStory_Type.SKINSHIP);
			ScreenManager.FadeOut(()=>{
				SoundManager.StopBGM(false);
				UnitySceneManager.LoadScene(eScene.Story,dic);
			});
		}
	}

	protected override void OnBack(){
		base.OnBack();
		ScreenManager.FadeOut(()=>{
			UnitySceneManager.LoadMenu(eMenu.StoryMenuSelect);
		});
	}

	//-------------------------------------------------
	//-------------------------------------------------
	public override void OnExit(){
		base.OnExit();
		// Releases the keys of the page now shown; earlier pages were released as the page
		// changed.
		ResourceUnload(m_uKeyList);
	}
}
