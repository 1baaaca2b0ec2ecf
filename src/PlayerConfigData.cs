/*
 * Holds the player's settings and credentials in memory and stores them in five separate binary
 * files: general settings, user credentials, a backup of the credentials, app tokens and
 * account-link tokens. Each save method writes its fields in a fixed order through
 * FileManager.WriteBinary, and the matching load method reads them back in the same order with the
 * same types, so both sides must change together. Results arrive through an optional Action<bool>:
 * false when the file is missing or FileManager reports an error, true when the write or read
 * completes. BakupUsrLoad restores credentials from the backup and rewrites the main credential
 * file, and ResetUser deletes all five files.
 */
using System;

/// <summary>
/// プレイヤーの設定情報
/// </summary>
public class PlayerConfigData
{
    /// <summary>ログインハッシュ</summary>
    public string loginHash { get; set;}
    /// <summary>ユーザーID</summary>
    public uint userId { get; set;}
    /// <summary>ダウンロードバージョン</summary>
    public int downloadVersion { get; set; }
    /// <summary>bgm音量</summary>
    public uint bgmVolume { get; set; }
    /// <summary>se音量</summary>
    public uint seVolume { get; set; }
    /// <summary>ボイス音量</summary>
    public uint voiceVolume { get; set;}
    /// <summary>バイブ</summary>
    public uint isVibrate { get; set; }
    /// <summary>チュートリアルのステート</summary>
    public uint tutorialState { get; set; }
    /// <summary>体力回復アラートON/OFF 0=OFF 1=ON</summary>
    public uint isPushBp { get; set; }
    /// <summary>活力回復アラートON/OFF</summary>
    public uint isPushSp { get; set; }

    /// <summary>プレイヤーネーム</summary>
    public string userName { get; set;}
    /// <summary>ニックネーム</summary>
    public string nickName { get; set;}
	/// <summary>スタッフネームを表示しない場合(0)、表示する場合(1)</summary>
	public uint isStaging { get; set; }
    /// <summary>テキストスピード、メッセージスピード</summary>
    public eTextSpeed textSpeed { get; set; }

    /// <summary>IxnetecPassword</summary>
    public string ixnetecPassword { get; set; }
    /// <summary>プレイヤーID</summary>
    public string playerId { get; set; }
	/// <summary>アカウント連携機能で使用するアクセストークン</summary>
	public string ixnetecAccessToken { get; set;}
	/// <summary>アカウント連携機能で使用するIDトークン</summary>
	public string ixnetecIdToken { get; set;}

    /// <summary>ApplicationのIDトークン</summary>
    public string AppIdToken { get; set; }
    /// <summary>Applicationのアクセストークン</summary>
    public string AppAccessToken { get; set; }



    /// <summary>
    /// bgm音量の最大値
    /// </summary>
    public static readonly float MaxMusicVolume = 0.01f;

    /// <summary>
    /// These defaults are applied only by SetDefault: each volume is 100, and for the flags 1 means
    /// ON.
    /// </summary>
    public static readonly uint defBgmVolume = 100;
    public static readonly uint defSeVolume = 100;
    public static readonly uint defVoiceVolume = 100;
    public static readonly uint defIsPushBp = 1;//1: ON
    public static readonly uint defIsPushSp = 1;//1: ON
    public static readonly uint defIsPushAdmin = 1;//1: ON
    public static readonly uint defIsStaging = 1;//1: ON
    /// <summary>
    /// Stored as its uint value: HiFast 0, Fast 1, Normal 2, Low 3. Default shares the value 2 with
    /// Normal.
    /// </summary>
    public enum eTextSpeed
    {
        HiFast = 0,
        Fast,
        Normal,
        Low,
        Default = Normal,
    }

    public static readonly eTextSpeed defTextSpeed = eTextSpeed.Normal;

    /// <summary>
    /// Starts with every number at 0, every string empty rather than null, and textSpeed at HiFast
    /// (0). The def values are not applied here; SetDefault does that.
    /// </summary>
    public PlayerConfigData()
    {
        loginHash = string.Empty;
        downloadVersion = 0;
        bgmVolume = 0;
        seVolume = 0;
		voiceVolume = 0;
        isVibrate = 0;
        tutorialState = 0;
        isPushBp = 0;
        isPushSp = 0;
        userId = 0;
        userName = string.Empty;
        nickName = string.Empty;
		isStaging = 0;
        textSpeed = eTextSpeed.HiFast;
        ixnetecPassword = string.Empty;
        playerId = string.Empty;
		ixnetecAccessToken = string.Empty;
		ixnetecIdToken = string.Empty;
        AppIdToken = string.Empty;
        AppAccessToken = string.Empty;
    }

    /// <summary> セーブデータファイル存在チェック </summary>
    public bool IsSaveDataExist()
    {
        // Each existence check tests one file. The backup credential file lives under the backup
        // path, and the other four under the document path.
        return FileManager.IsFileExists(Util.MakeDocumentPath(Configuration.CONFIG_SAVE_FILE_NAME));
    }

    /// <summary> セーブデータファイル存在チェック </summary>
    public bool IsUsrSaveDataExist()
    {
        return FileManager.IsFileExists(Util.MakeDocumentPath(Configuration.CONFIG_SAVE_USER_FILE_NAME));
    }

    /// <summary>
    /// バックアップセーブデータファイル存在チェック
    /// </summary>
    public bool IsBackupUsrSaveDataExist()
    {
        return FileManager.IsFileExists(Util.MakeBackupPath(Configuration.BACKUP_CONFIG_SAVE_USER_FILE_NAME));
    }

    public bool IsTokenDataExist()
    {
        return FileManager.IsFileExists(Util.MakeDocumentPath(Configuration.TOKEN_CONFIG_SAVE_FILE_NAME));
    }

    public bool IsDataConnectDataExist()
    {
        return FileManager.IsFileExists(Util.MakeDocumentPath(Configuration.CONNECT_SAVE_FILE_NAME));
    }

    //セーブ
    public void TokenSave(Action<bool> callback = null)
    {
        // ディレクトリ作成
        Util.CreateDocumentDirectory();

        // Token file layout is AppIdToken then AppAccessToken, and TokenLoad reads them back in
        // that order.
        string path = Util.MakeDocumentPath(Configuration.TOKEN_CONFIG_SAVE_FILE_NAME);
        FileManager.WriteBinary(path, (writer) =>
        {
            writer.Write(AppIdToken);
            writer.Write(AppAccessToken);
        },
        (error) =>
        {
            // An error is reported only as false; the error value itself is not passed on.
            if(callback != null)
                callback(false);
        },
        ()=>
        {
            if (callback != null)
                callback(true);
        });
    }

    //セーブ
    public void DataConnectSave(Action<bool> callback = null)
    {
        // ディレクトリ作成
        Util.CreateDocumentDirectory();

        string path = Util.MakeDocumentPath(Configuration.CONNECT_SAVE_FILE_NAME);
        // File layout: ixnetecAccessToken then ixnetecIdToken. This must match DataConnectLoad.
        FileManager.WriteBinary(path, (writer) =>
        {
            writer.Write(ixnetecAccessToken);
            writer.Write(ixnetecIdToken);
        },
        (error) =>
        {
            if (callback != null)
                callback(false);
        },
        () =>
        {
            if (callback != null)
                callback(true);
        });
    }

    //セーブ
    public void FirstUsrSave(Action<bool> callback = null)
    {
        // ディレクトリ作成
        Util.CreateBackupDirectory();

        // Writes the same four fields in the same order as UsrSave, but under the backup path, so
        // BakupUsrLoad can read the file with the UsrLoad layout.
        string path = Util.MakeBackupPath(Configuration.BACKUP_CONFIG_SAVE_USER_FILE_NAME);
        FileManager.WriteBinary(path, (writer) =>
        {
            writer.Write(loginHash);
            writer.Write(userId);
            writer.Write(ixnetecPassword);
            writer.Write(playerId);
        },
        (error) =>
        {
            if (callback != null)
                callback(false);
        },
        () =>
        {
            if (callback != null)
                callback(true);
        });
    }

    //セーブ
    public void Save(Action<bool> callback = null)
    {
        // ディレクトリ作成
        Util.CreateDocumentDirectory();

        string path = Util.MakeDocumentPath(Configuration.CONFIG_SAVE_FILE_NAME);
        FileManager.WriteBinary(path, (writer) =>
        {
            // Settings file layout: downloadVersion (int), six uint values from bgmVolume to
            // isPushSp, then userName, nickName, isStaging and textSpeed. Load reads exactly this
            // sequence.
            writer.Write(downloadVersion);
            writer.Write(bgmVolume);
            writer.Write(seVolume);
			writer.Write(voiceVolume);
            writer.Write(isVibrate);
            writer.Write(tutorialState);
            writer.Write(isPushBp);
            writer.Write(isPushSp);
            writer.Write(userName);
            writer.Write(nickName);
            writer.Write(isStaging);
            // The enum is cast to uint so that Load can read it with ReadUInt32 and cast it back.
            writer.Write((uint)textSpeed);
        },
        (error) =>
        {
            if (callback != null)
                callback(false);
        },
        () =>
        {
            if (callback != null)
                callback(true);
        });
    }

    public void UsrSave(Action<bool> callback = null)
    {
        // ディレクトリ作成
        Util.CreateDocumentDirectory();

        string path = Util.MakeDocumentPath(Configuration.CONFIG_SAVE_USER_FILE_NAME);
        // Layout: loginHash, userId (uint), ixnetecPassword, playerId. UsrLoad and BakupUsrLoad
        // read this exact order.
        FileManager.WriteBinary(path, (writer) =>
        {
            writer.Write(loginHash);
            writer.Write(userId);
            writer.Write(ixnetecPassword);
            writer.Write(playerId);
        },
        (error) =>
        {
            if (callback != null)
                callback(false);
        },
        () =>
        {
            if (callback != null)
                callback(true);
        });
    }

    //ロード
    public void TokenLoad(Action<bool> callback = null)
    {
        string path = Util.MakeDocumentPath(Configuration.TOKEN_CONFIG_SAVE_FILE_NAME);
        // A missing token file reports false and leaves AppIdToken and AppAccessToken at their
        // current values.
        if (FileManager.IsFileExists(path))
        {
            FileManager.ReadBinary(path, (reader) =>
            {
                AppIdToken = reader.ReadString();
                AppAccessToken = reader.ReadString();
            },
            (error) =>
            {
                if (callback != null)
                    callback(false);
            },
            () =>
            {
                if (callback != null)
                    callback(true);
            });
        }
        else
        {
			if (callback != null)
				callback(false);
        }
    }

    //ロード
    public void DataConnectLoad(Action<bool> callback = null)
    {
        string path = Util.MakeDocumentPath(Configuration.CONNECT_SAVE_FILE_NAME);
        if (FileManager.IsFileExists(path))
        {
            FileManager.ReadBinary(path, (reader) =>
            {
                ixnetecAccessToken = reader.ReadString();
                ixnetecIdToken = reader.ReadString();
            },
            (error) =>
            {
                if (callback != null)
                    callback(false);
            },
            () =>
            {
                if (callback != null)
                    callback(true);
            });
        }
        else
        {
            if (callback != null)
                callback(false);
        }
    }

	//ロード
	public void Load(Action<bool> callback = null)
	{
		string path = Util.MakeDocumentPath(Configuration.CONFIG_SAVE_FILE_NAME);
	    // With the file missing and no callback, nothing happens, and the settings keep their
	    // constructor or SetDefault values.
	    if (FileManager.IsFileExists(path))
        {
            FileManager.ReadBinary(path, (reader) =>
            {
                downloadVersion = reader.ReadInt32();
                bgmVolume = reader.ReadUInt32();
                seVolume = reader.ReadUInt32();
                voiceVolume = reader.ReadUInt32();
                isVibrate = reader.ReadUInt32();
                tutorialState = reader.ReadUInt32();
                isPushBp = reader.ReadUInt32();
                isPushSp = reader.ReadUInt32();
                userName = reader.ReadString();
                nickName = reader.ReadString();
                isStaging = reader.ReadUInt32();
                // Reads back the uint that Save wrote: for example, 2 becomes Normal.
                textSpeed = (eTextSpeed)reader.ReadUInt32();
            },
            (error) =>
            {
				if (callback != null)
					callback(false);
            },
            () =>
            {
				if (callback != null)
					callback(true);
            });
        } else if (callback != null)
        { 
            callback(false);
        }
	}

    //ロード
    public void UsrLoad(Action<bool> callback = null)
    {
        string path = Util.MakeDocumentPath(Configuration.CONFIG_SAVE_USER_FILE_NAME);
        if (FileManager.IsFileExists(path))
        {
            FileManager.ReadBinary(path, (reader) =>
            {
                loginHash = reader.ReadString();
                userId = reader.ReadUInt32();
                ixnetecPassword = reader.ReadString();
                // Reads the four fields in the order UsrSave wrote them; userId is the only number
                // among them.
                playerId = reader.ReadString();         
            },
            (error) =>
            {
                if (callback != null)
                    callback(false);
            },
            () =>
            {
                if (callback != null)
                    callback(true);
            });
        }
        else if (callback != null)
        {
            callback(false);

        }
    }

    //ロード
    public void BakupUsrLoad(Action<bool> callback = null)
    {
        // Reads the backup written by FirstUsrSave, with the same four-field layout as UsrLoad.
        string path = Util.MakeBackupPath(Configuration.BACKUP_CONFIG_SAVE_USER_FILE_NAME);
        if (FileManager.IsFileExists(path))
        {
            FileManager.ReadBinary(path, (reader) =>
            {
                loginHash = reader.ReadString();
                userId = reader.ReadUInt32();
                ixnetecPassword = reader.ReadString();
                playerId = reader.ReadString();
            },
            (error) =>
            {
                if (callback != null)
                    callback(false);
            },
            () =>
            {
                if (callback != null)
                {
                    // After a good read, the restored values are written to the main credential
                    // file. The caller's callback then receives UsrSave's result, so true means
                    // both the read and the rewrite completed.
                    UsrSave(callback);
                }
                else
                { 
                    UsrSave();
                }
            });
        }
        else if (callback != null)
        {
            callback(false);
        }
    }

    // ユーザ情報をリセットする
    public void ResetUser()
    {
        // Deletes each of the five files only if it exists. The in-memory fields are left
        // unchanged.
        string path = Util.MakeDocumentPath(Configuration.CONFIG_SAVE_FILE_NAME);
        if (FileManager.IsFileExists(path))
        {
            FileManager.DeleteFile(path);
        }

        path = Util.MakeDocumentPath(Configuration.CONFIG_SAVE_USER_FILE_NAME);
        if (FileManager.IsFileExists(path))
        {
            FileManager.DeleteFile(path);
        }

        path = Util.MakeBackupPath(Configuration.BACKUP_CONFIG_SAVE_USER_FILE_NAME);
        if (FileManager.IsFileExists(path))
        {
            FileManager.DeleteFile(path);
        }

        path = Util.MakeDocumentPath(Configuration.TOKEN_CONFIG_SAVE_FILE_NAME);
        if (FileManager.IsFileExists(path))
        {
            FileManager.DeleteFile(path);

        }

        path = Util.MakeDocumentPath(Configuration.CONNECT_SAVE_FILE_NAME);
        if (FileManager.IsFileExists(path))
        {
            FileManager.DeleteFile(path);
        }
    }

    // ユーザーデータのリセット時にも呼ばれるので注意する
    public void SetDefault()
    {
        // Resets only the volumes, both push alerts, staging and text speed. Vibration, tutorial
        // state, names, ids and tokens keep their current values.
        bgmVolume = defBgmVolume;
        seVolume = defSeVolume;
        voiceVolume = defVoiceVolume;
        isPushBp = defIsPushBp;
        isPushSp = defIsPushSp;
        isStaging = defIsStaging;
        // Normal has the value 2, the same value as defTextSpeed.
        textSpeed = eTextSpeed.Normal;
    }
}
