using System.Collections.Generic;

/// <summary>
/// ストーリー
/// 
/// Data_StoryList.
/// 受け取ったデータをクラスに格納
/// </summary>
public class Data_StoryList : DataBase
{
	public Data_StoryList(object obj) : base(obj) { }
	public Data_StoryList() { }
	/// <summary>
	///　メインストーリー管理データ群
	/// </summary>
	public List<Data_MainStory> mainStory { get; set; }
	/// <summary>
	///　イベントストーリー管理データ群
	/// </summary>
	public List<Data_EventStory> eventStory { get; set; }
	/// <summary>
	///　静止画ストーリー管理データ群
	/// </summary>
	public List<Data_StillStory> stillStory { get; set; }


	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		// Only mainStory is filled here; eventStory and stillStory stay null.
		mainStory = this.CreateList<Data_MainStory>("mainStory", null);
		// This has a side effect: during the first tutorial it writes the reply's union ID into
		// the TutorialManager singleton.
		if (Contains("mstUnionID") && TutorialManager.IsFirstTutorial)
		{
			// チュートリアル中は受け取った所属IDを選択中の所属に反映する
			SingletonMonoBehaviour<TutorialManager>.Instance.SelectUnionID = this.getValue<uint>("mstUnionID");
		}

	}

}


/// <summary>
/// メインストーリー
/// 
/// Data_MainStory.
/// 受け取ったデータをクラスに格納
/// </summary>
public class Data_MainStory : DataBase
{
	public Data_MainStory(object obj) : base(obj) { }
	public Data_MainStory() { }
	/// <summary>
	///　艦船所属マスターID
	/// </summary>
	public uint mstUnionID { get; private set; }
	/// <summary>
	///　章管理データ群
	/// </summary>
	public List<Data_Chapter> chapter { get; private set; }

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

		mstUnionID = getValue<uint>("mstUnionID");

		chapter = this.CreateList<Data_Chapter>("chapter", null);
	}


	/// <summary>
	/// 章
	/// </summary>
	public class Data_Chapter : DataBase
	{
		public Data_Chapter(object obj) : base(obj) { }
		public Data_Chapter() { }
		/// <summary>
		///　章ID
		/// </summary>
		public uint chapterID { get; private set; }
		/// <summary>
		///　ストーリー管理データ群
		/// </summary>
		public List<Data_Story> story { get; private set; }

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="obj">Object.</param>
		public override void Init(object obj)
		{
			base.Init(obj);

			chapterID = getValue<uint>("chapterID");
		
			story = this.CreateList<Data_Story>("story", null);
		}
	}


	/// <summary>
	/// ストーリー
	/// </summary>
	public class Data_Story : DataBase
	{
		public Data_Story(object obj) : base(obj) { }
		public Data_Story() { }
		/// <summary>
		///　ストーリーマスターID
		/// </summary>
		public uint mstMainStoryID { get; private set; }
		/// <summary>
		///　ストーリーID
		/// </summary>
		public uint storyID { get; private set; }
		/// <summary>
		///　解放状態
		/// </summary>
		public eLockType lockType { get; private set; }
		/// <summary>
		///　既読状態(1:既読済み, 2:未読)
		/// </summary>
		public bool readFlg { get; private set; }

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="obj">Object.</param>
		public override void Init(object obj)
		{
			base.Init(obj);

			mstMainStoryID = getValue<uint>("mstMainStoryID");
			storyID = getValue<uint>("storyID");
			lockType = (eLockType)(getValue<int>("lockType"));
			// Only 1 counts as read; 2 or any other value gives false.
			readFlg = (getValue<int>("readFlg") == 1);

		}

		/// <summary>
		/// チュートリアル中、ロックタイプを解放状態へ書き換え
		/// </summary>
		public void TutorialUpdateLockType()
		{
			// This overwrites the server-sent state on the client only.
			lockType = eLockType.Open;
		}

	}

    #region eLockType
    /// <summary>
    /// The order matters: the values 0 to 3 must match the server's lockType numbers.
    /// </summary>
    public enum eLockType : int
    {
		/// <summary>0:なし</summary>
		None = 0,
		/// <summary>1:解放</summary>
		Open,
		/// <summary>2:次の話に進む</summary>
		NextOpen,
		/// <summary>3:未解放</summary>
		NotOpen
    }
    #endregion
}
