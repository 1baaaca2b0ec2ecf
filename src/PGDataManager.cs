/// <summary>
/// Persists one server-start setting and defines three nested records parsed through DataBase.
/// ServerConfigData stores its enum value as a uint in a binary file in the document folder, and
/// Save, Load and ResetData all use the same path. Until a load succeeds, the value stays at
/// InReview. Data_Correlation holds a union id and a list of Data_Correlatiom_Army entries. Each of
/// those holds a character id and a list of Data_Correlation_Chara entries, and every level is
/// filled by Init from keys named like its properties.
/// </summary>
public class ServerConfigData {
	public ServerConfigData() : base() {
		inReviewStatus = Elnotec.StartServerCd.InReview;
	}
	public Elnotec.StartServerCd inReviewStatus { get; set; }
	public bool IsSaveDataExist() {
		return FileManager.IsFileExists(Util.MakeDocumentPath(Configuration.SERVER_CONFIG_SAVE_FILE_NAME));
	}
	/// <summary>
	/// Callback gets true after the write completes and false on a write error. A null callback is
	/// allowed.
	/// </summary>
	public void Save(System.Action<bool> callback = default(System.Action<bool>)) {
		Util.CreateDocumentDirectory();
		string path = Util.MakeDocumentPath(Configuration.SERVER_CONFIG_SAVE_FILE_NAME);
		FileManager.WriteBinary(path, delegate(FileIO.IFileWriter writer) {
			// Written as a 4-byte uint, which Load reads back with ReadUInt32. Both sides must
			// keep this format.
			writer.Write((uint)inReviewStatus);
		}, delegate(FileIO.eError error) {
			if (callback != null) {
				callback(false);
			}
		}, delegate {
			if (callback != null) {
				callback(true);
			}
		}, false);
	}
	public void Load(System.Action<bool> callback = default(System.Action<bool>)) {
		string path = Util.MakeDocumentPath(Configuration.SERVER_CONFIG_SAVE_FILE_NAME);
		// A missing file reports false and leaves inReviewStatus as it is.
		if (FileManager.IsFileExists(path)) {
			FileManager.ReadBinary(path, delegate(FileIO.IFileReader reader) {
				inReviewStatus = (Elnotec.StartServerCd)reader.ReadUInt32();
			}, delegate(FileIO.eError error) {
				if (callback != null) {
					callback(false);
				}
			}, delegate {
				if (callback != null) {
					callback(true);
				}
			}, false);
		} else if (callback != null) {
			callback(false);
		}
	}
	public void ResetData() {
		string path = Util.MakeDocumentPath(Configuration.SERVER_CONFIG_SAVE_FILE_NAME);
		if (FileManager.IsFileExists(path)) {
			// Deleting the file does not reset the value in memory. A later Load reports false and
			// keeps whatever value is current.
			FileManager.DeleteFile(path);
		}
	}
}
public class Data_Correlation : DataBase {
	public Data_Correlation(object obj) : base(obj) {}
	public Data_Correlation() : base() {}
	public uint mst_union_id { get; private set; }
	public System.Collections.Generic.List<Data_Correlatiom_Army> charaList { get; private set; }
	public override void Init(object obj) {
		base.Init(obj);
		mst_union_id = getValue<uint>("mst_union_id");
		charaList = CreateList<Data_Correlatiom_Army>("charaList", null);
	}
}
public class Data_Correlatiom_Army : DataBase {
	public Data_Correlatiom_Army(object obj) : base(obj) {}
	public Data_Correlatiom_Army() : base() {}
	public uint mst_chara_id { get; private set; }
	public System.Collections.Generic.List<Data_Correlation_Chara> correlationList { get; private set; }
	public override void Init(object obj) {
		base.Init(obj);
		mst_chara_id = getValue<uint>("mst_chara_id");
		correlationList = CreateList<Data_Correlation_Chara>("correlationList", null);
	}
}
public class Data_Correlation_Chara : DataBase {
	public Data_Correlation_Chara(object obj) : base(obj) {}
	public Data_Correlation_Chara() : base() {}
	public uint mst_correlation_id { get; private set; }
	public uint correlation_chara_id { get; private set; }
	/// <summary>
	/// Unlike the ids, status has a public setter, so it can change after parsing.
	/// </summary>
	public int status { get; set; }
	public override void Init(object obj) {
		base.Init(obj);
		mst_correlation_id = getValue<uint>("mst_correlation_id");
		correlation_chara_id = getValue<uint>("correlation_chara_id");
		status = getValue<int>("status");
	}
}
