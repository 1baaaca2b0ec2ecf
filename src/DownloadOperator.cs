/*
 * Runs a batch download as a Unity component: DownloadStart loads the list and callbacks, and
 * Update then works through one round per frame. Each round starts DownloadOperation requests,
 * retrying failed ones before new ones, up to MaxThread in flight. A finished download waits in
 * the save list, and only one save runs at a time, guarded by m_IsSaving. A saved entry moves to
 * the local-update list, and when its save-finished callback succeeds the slot is freed and the
 * file is counted. Once the count reaches the list size the finish callback fires and the
 * component destroys itself, while low free storage halts all work and shows a retry dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DownloadOperator : MonoBehaviour
{
	public delegate void DownloadFinished(bool isSuccess, int dlver );
	public delegate void DownloadProgress( float progress );
	public delegate void SaveFinished( Dictionary<string,object> dict, Action success, Action<object> failed);
	
	// Const	----------------------------
	private int MaxThread = 5;
	
	// マスターデータDLバージョンひだみ
	private int m_MasterVersion	= 0;

	// Field	----------------------------
	
	// Base Url
	private string m_BaseUrl = null;
	
	// 新規ダウンロードの境界バージョン
	private int m_DownloadVersion = 0;

	/// <summary>
	/// A file holds its slot from request until its local update succeeds; download failures and
	/// save failures also release it.
	/// </summary>
	private int m_ThreadCount = 0;	// dl thread count
	
	// Maxダウンロード数
	private int m_MaxDownload = 0;
	// 実行インデックス
	private int m_RunIndex = 0;
	// ダウンロード処理中
	private List<object> m_DownloadList = null;
	// ダウンロード数
	private int m_DownloadCount = 0;
	
	// ダウンロードしたファイルをセーブしているカウント
	private int m_SaveCRIFileCount = 0;
	//ダウンロード失敗処理中
	private List<DownloadOperation> m_FailedList = null;
	// ローカル保存中
	private bool m_IsSaving							=	false;
	private List< DownloadOperation > m_SaveList	=	null;	// 保存待機中(メモリ領域に持っている状態)
	private List< DownloadOperation > m_LocalUpdateList	=	null;	// ローカル情報更新待機中
	
	private DownloadFinished m_FinishCallback 	= null;
	private DownloadProgress m_ProgressCallback	= null;
	private SaveFinished m_SaveFinishCallback	= null;
	// 細：ファイル単位のダウンロード進捗, 粗：DL数増加時のみ進捗更新
	private bool m_IsDetailProgress	= false;
	
	// Progress
	private float m_TotalProgress	= 0.0f;
	/// <summary>
	/// Never decreases, so removing a retried file's progress does not move the displayed bar
	/// backwards.
	/// </summary>
	private float m_DispProgress = 0.0f;	// 返礼時にカウントを続けるために使用
	
	private bool m_IsStorageError = false;
	
	// 必要な空容量[MB]
	private static readonly int NEED_STORAGE_MEGABYTE = 300;
	
	
	private float parsent;
	
	
	
	public DownloadOperator()
	{
	}

	// Update ---------------------------------------------------
	private void Update()
	{
		// 空容量チェック
		if (m_IsStorageError)
		{
			// While storage is short nothing else runs; the dialog's retry rechecks space and
			// clears the flag once enough is free.
			ShowAlartStorage();
			return;
		}
		
		
		// DL処理
		this.CheckDownload() ;

		// ディスクへの保存処理
		if ( m_IsSaving == false )
		{
			if ( m_SaveList != null && m_SaveList.Count > 0 )
			{
				// 空容量チェック
				IsCheckNeedStorageOK();
				if (m_IsStorageError)
				{
					return;
				}
				
				m_IsSaving = true;

				// Only the first waiting entry is saved; m_IsSaving holds back the next until this
				// save ends.
				m_SaveList[0].ApiSave( SaveSuccess, SaveFailed);
				m_SaveList[0] = null;
				m_SaveList.RemoveAt(0);
			}
		}

		// ローカルデータの情報更新
		if ( m_IsSaving )
		{
			// SaveSuccess leaves m_IsSaving set, so a successfully saved entry is updated here in
			// the following frame.
			if ( m_LocalUpdateList != null && m_LocalUpdateList.Count > 0 )
			{
				LocalListUpdate( m_LocalUpdateList[0] );
				m_LocalUpdateList[0] = null;
				m_LocalUpdateList.RemoveAt(0);
			}
		}
	}
	
	//===============================================================================
	// public func
	public void DownloadStart( string baseUrl, int dlVer, DownloadFinished _finish, DownloadProgress _progress, SaveFinished _saveFin, List<object> downloadList, bool isDetailProgress=false, int dlLine=5)
	{
		// dlLine sets how many downloads may be in flight at once.
		MaxThread = dlLine;
		
		m_BaseUrl				= baseUrl;
		m_DownloadVersion 		= dlVer;
		m_FinishCallback 		= _finish;		// 終了コールバック登録
		m_ProgressCallback 		= _progress;	// 進捗コールバック登録
		m_SaveFinishCallback	= _saveFin;
		m_DownloadList			= downloadList;	// 変更データリスト退避
		
		m_MaxDownload 			= m_DownloadList.Count ;
		m_DownloadCount 		= 0 ;
		m_TotalProgress			= 0.0f ;
		m_DispProgress			= m_TotalProgress;	// 100%になるまで減らないように
		m_IsDetailProgress		= isDetailProgress;
		
		m_FailedList			= new List<DownloadOperation>();
		m_IsSaving				= false;
		m_SaveList				= new List<DownloadOperation>();
		m_LocalUpdateList		= new List<DownloadOperation>();
		
		m_IsStorageError = false;
		
		// 0％の更新
		if ( m_ProgressCallback != null )
		{
			// DownloadStart has to run before the first Update: with nothing loaded both counts
			// are zero and the finish path runs.
			m_ProgressCallback(m_DispProgress);
		}
     }

	private void CheckDownload()
	{
		// With every slot busy the round is skipped, including the completion check.
		if ( m_ThreadCount >= MaxThread )
			return;	// 処理中は以下無視
		
		// 目標値ダウンロード完了していれば終了処理へ
		if ( m_DownloadCount >= m_MaxDownload )
		{
			// Completion counts only files whose local update succeeded, so it waits until every
			// save has finished.
			if ( m_ProgressCallback != null )
			{
				m_ProgressCallback( 1.0f );
			}
			this.DownloadFinish(true);
			return;
		}

		// ダウンロード待機列の確認
		if ( m_DownloadList.Count <= 0 && m_FailedList.Count <= 0 )
			return;

		// スレッド数未満なら処理開始
		
		//ダウンロード失敗列の実行
		for ( int i=m_ThreadCount ; i<MaxThread ; i++ )
		{
			// Failed entries take free slots first; e.g. with MaxThread 5, three in flight and
			// four failed, two are retried this frame and none are new.
			if ( m_FailedList.Count <= 0 )
				break;
			
			// 空容量チェック
			IsCheckNeedStorageOK();
			if (m_IsStorageError)
			{
				break;
			}
			
			DownloadOperation api = m_FailedList[0];

			RetryProc(api);

			m_FailedList.RemoveAt(0) ;
			m_ThreadCount++ ;
		}
		
		//ダウンロード列の実行
		for ( int i=m_ThreadCount ; i<MaxThread ; i++ )
		{
			if ( m_DownloadList.Count <= 0 )
				break;
			
			// 空容量チェック
			IsCheckNeedStorageOK();
			if (m_IsStorageError)
			{
				break;
			}

			// The progress callback is passed only in detailed mode, so coarse mode moves the bar
			// only when a file completes.
			DownloadOperation op = new DownloadOperation( m_RunIndex, m_BaseUrl, (Dictionary<string,object>)m_DownloadList[0],
				DataDownloadSuccess,
				m_IsDetailProgress ? DataDownloadInProgress : (Action<float>)null ,
				DataDownloadFailed );
			op.Run();
			
			m_DownloadList.RemoveAt(0) ;
			m_RunIndex++ ;
			m_ThreadCount++ ;
		}
	}
	
	private void	RetryProc( DownloadOperation api )
	{
		// Removes the failed attempt's progress from the total, then reruns the same entry under
		// its original run index.
		m_TotalProgress -= api.m_Progress;
		DownloadOperation op = new DownloadOperation( api.m_RunIndex, api.m_BaseUrl, api.m_Dict,
				DataDownloadSuccess,
				m_IsDetailProgress ? DataDownloadInProgress : (Action<float>)null,
				DataDownloadFailed );
		op.Run();
		
	}
	
	//	3番　ダウンロード成功の時の処理
	private void DataDownloadSuccess( DownloadOperation api )
	{
		// ローカルファイルへの保存処理へ
		m_SaveList.Add(api);
	}
	
	//	3番　ダウンロード失敗
	private void DataDownloadFailed( DownloadOperation api )
	{
		m_FailedList.Add( api );
		// Frees the slot; CheckDownload retries the entry on a later frame.
		m_ThreadCount--;
	}

	// ダウンロード進捗
	private void DataDownloadInProgress( float addValue )
	{
		m_TotalProgress += addValue;
		if ( m_DispProgress <= m_TotalProgress )
		{
			m_DispProgress = m_TotalProgress;
		}
		UpdateProgress();		// 進捗表示更新
	}

	// 保存成功
	private void SaveSuccess( DownloadOperation api )
	{
		m_LocalUpdateList.Add(api);
	}
	
	private void SaveFailed(DownloadOperation api)
	{
		// A failed save ends the saving phase and sends the entry back for a fresh download.
		m_IsSaving = false;
		m_FailedList.Add( api );
		m_ThreadCount--;
	}
	
	private void LocalListUpdate( DownloadOperation api )
	{
		if ( m_SaveFinishCallback != null )
		{
			m_SaveFinishCallback(api.m_Dict, UpdateSuccess, UpdateFailed);
		}else
		{
			UpdateSuccess();
		}
		
		// The results are released once the callback has been handed the entry's dictionary.
		api.Release();
		api = null;
	}
	
	private void UpdateSuccess()
	{
		m_ThreadCount--;
		m_IsSaving = false;
		
		m_DownloadCount++;
		UpdateProgress();
		
		//強制ガベコレ
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
	}
	
	private void UpdateFailed(object dict)
	{
		// A failure calls the save-finished callback again with the same dictionary, and repeats
		// until it reports success.
		m_SaveFinishCallback((Dictionary<string, object>)dict, UpdateSuccess, UpdateFailed);
	}
	
	private void UpdateProgress()
	{
		if ( m_ProgressCallback != null )
		{
			parsent = 0f;
			
			// ダウンロード総量を見る方式
			if( m_IsDetailProgress &&  m_MaxDownload != 0 )
			{
				// e.g. with 10 files and summed progress 2.5 this shows 0.25; coarse mode with 4
				// of 10 done shows 0.4. With no files the value stays 0.
				parsent = m_DispProgress/(float)m_MaxDownload;
			}
			// ダウンロード個数を見る方式 (大まかな進捗)
			else
			if( m_MaxDownload != 0 )
			{
				parsent = (float)m_DownloadCount/(float)m_MaxDownload;				
			}

			// 親スレに通知
			m_ProgressCallback( parsent );
		}
	}
	
	
	private void IsCheckNeedStorageOK()
	{
		// Sets the error flag when free space is below 300 MB.
		m_IsStorageError = ResourceManager.AvailableStorageMB < NEED_STORAGE_MEGABYTE;
	}
	
	private void ShowAlartStorage()
	{
		// ダウンロード中以外のメッセージが出ている間は保留
		if (PopupManager.showingCount <= 0 && DownloadMenu.IsShowing())
		{
			// Update calls this every frame while the flag is set; the button rechecks storage,
			// and the flag clears only when space is now enough.
			PopupManager.ShowMessage( GlobalText.GetText( "common_alert", "注意"), GlobalText.GetText("dl_alart_storage", "可用空間不足。\n\n如果想繼續下載，請您確保有足夠的可用空間後\n點擊重試。"), (end)=>
			{
				end();
				
				// エラー中(OK押した段階なので、エラー中になる)
				IsCheckNeedStorageOK();
				
			}, GlobalText.GetText("error_connect_retry_title", "重試"));
		}
	}
	
	// DL終了
	private void DownloadFinish( bool isSuccess )
	{
		// m_FinishCallback must be set; the component is destroyed afterwards, so it handles only
		// one batch.
		m_FinishCallback(isSuccess, m_DownloadVersion);
		Destroy( this );
	}

}
