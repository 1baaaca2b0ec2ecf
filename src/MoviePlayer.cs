/*
 * Plays one movie through a CriManaMovieMaterial and shows it through a RawImage on the same
 * object. Callers run one Initialize overload first. The CPK overload starts the BindCpk
 * coroutine, which raises m_IsLoading, and MovieStartCoru waits on that flag before setting the
 * file. The completion callback fires at most once, from whichever comes first: PlayEnd or Error
 * in Update, MovieStop, or OnDestroy. Each of these clears m_Callback after use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoviePlayer : MonoBehaviour
{
	private CriManaMovieMaterial _criPlayer;
	/// <summary>
	/// Finds the component, or adds one, on first access and caches it.
	/// </summary>
	private CriManaMovieMaterial m_CriPlayer
	{
		get
		{
			if (_criPlayer == null)
			{
				_criPlayer = gameObject.GetComponent<CriManaMovieMaterial>();
				if (_criPlayer == null)
				{
					_criPlayer = gameObject.AddComponent<CriManaMovieMaterial>();
				}
			}
			return _criPlayer;
		}
	}

	private RawImage _image;
	/// <summary>
	/// Same lazy find-or-add pattern as m_CriPlayer, applied to the RawImage.
	/// </summary>
	private RawImage m_RawImage
	{
		get
		{
			if (_image == null)
			{
				_image = gameObject.GetComponent<RawImage>();
				if (_image == null)
				{
					_image = gameObject.AddComponent<RawImage>();
				}
			}
			return _image;
		}
	}

	/// <summary>
	/// Blinder保存用
	/// </summary>
	private uint m_BindId;
	/// <summary>
	/// ムービのバインダー
	/// </summary>
	private CriFsBinder m_Binder;
	/// <summary>
	/// Cpkのパス
	/// </summary>
	private string m_CpkPath;
	/// <summary>
	/// ムービ名
	/// </summary>
	private string m_MovieName;
	/// <summary>
	/// コールバック処理
	/// </summary>
	private Action m_Callback;
	/// <summary>
	/// cpk読み込みフラグ
	/// </summary>
	private bool m_IsLoading = false;

	private void Update()
	{
		// Reads the backing field, not the property, so polling never adds a component before
		// Initialize has created one.
		if (_criPlayer == null) return;

		switch (m_CriPlayer.player.status)
		{
			// 再生終了
			case CriMana.Player.Status.PlayEnd:
				// ループしているときはスルー
				if (m_CriPlayer.loop) return;
				if (m_Callback != null)
				{
					m_Callback();
				}
				// Clearing the callback stops it from firing again on later frames while the
				// status stays PlayEnd.
				m_Callback = null;
				break;

			// エラー
			case CriMana.Player.Status.Error:
				if (m_Callback != null)
				{
					SBDebugManager.LogError("！！！動画再生エラー！！！\nコールバックを実行します");
					m_Callback();
				}
				m_Callback = null;
				break;

		}
	}

	/// <summary>
	/// Unbinds, then fires any pending callback, so a movie destroyed before finishing still
	/// reports completion.
	/// </summary>
	private void OnDestroy()
	{
		UnbindCpk();
		CallBack();
		m_Binder = null;
	}

	/// <summary>
	/// 初期化(cpk使用).
	/// </summary>
	/// <param name="usmName">usmファイル名</param>
	/// <param name="pathCpk">cpkのパス.</param>
	/// <param name="CallBack">終了時のコールバック.</param>
	/// <param name="volume">音量.</param>
	public void Initialize(string usmName, string pathCpk, Action CallBack, float volume = 1f)
	{
		m_Binder = new CriFsBinder();
		m_Callback = CallBack;
		m_MovieName = usmName;
		m_CpkPath = pathCpk;
		// The volume here is the rate computed in Movie.Create.
		m_CriPlayer.player.SetVolume(volume);
		// Binding is started by name, so the coroutine runs on this component; MovieStart waits on
		// m_IsLoading until it finishes.
		StartCoroutine("BindCpk");

		/// 再生開始までイメージを有効にしない
		m_RawImage.enabled = false;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="path">usmファイルのパス</param>
	/// <param name="CallBack">終了時のコールバック.</param>
	/// <param name="volume">音量.</param>
	public void Initialize(string path, Action CallBack, float volume = 1f)
	{
		// With no binder and m_IsLoading false, MovieStartCoru sets the file at once without a
		// binder.
		m_Binder = null;
		m_Callback = CallBack;
		m_MovieName = path;
		m_IsLoading = false;
		m_CriPlayer.player.SetVolume(volume);

		/// 再生開始までイメージを有効にしない
		m_RawImage.enabled = false;
	}

	/// <summary>
	/// CpkのBind
	/// </summary>
	/// <returns>The cpk.</returns>
	private IEnumerator BindCpk()
	{
		m_IsLoading = true;

		CriFsBindRequest request = CriFsUtility.BindCpk(m_Binder, m_CpkPath);
		yield return request.WaitForDone(this);

		// The flag is cleared before the result is checked, so MovieStartCoru proceeds even when
		// binding failed.
		m_IsLoading = false;

		if (request.error == null)
		{
			m_BindId = request.bindId;
		}
		else
		{
			// 0 marks that nothing is bound, so UnbindCpk skips it.
			m_BindId = 0;
		}
	}


	//---------------------------------------------------------------------------
	/*!
	 *	@brief	バインド済みの CPK ファイルの開放
	 */
	//---------------------------------------------------------------------------
	public void UnbindCpk()
	{
		// Resetting to 0 makes repeated calls do nothing, for example OnDestroy after
		// MovieRelease.
		if (m_BindId > 0)
		{
			CriFsBinder.Unbind(m_BindId);
			m_BindId = 0;
		}
	}

	public void MovieStart(bool loop)
	{
		// Only the Playing status blocks a restart; every other status goes through.
		if (m_CriPlayer.player.status == CriMana.Player.Status.Playing)
		{
			SBDebugManager.LogError("Movie already played.");
			return;
		}


		StartCoroutine(MovieStartCoru(loop));
	}

	IEnumerator MovieStartCoru(bool loop)
	{
		// cpk読み込み終了待ち
		while (m_IsLoading)
		{
			// A zero-second wait resumes roughly once per frame.
			yield return new WaitForSeconds(0f);
		}

		// movie名セット
		m_CriPlayer.player.SetFile(m_Binder, m_MovieName, CriMana.Player.SetMode.New);
		// ループ設定
		m_CriPlayer.player.Loop(loop);
		// 再生開始
		m_CriPlayer.Play();

		// The material is assigned only after the player reports Playing.
		while (m_CriPlayer.player.status != CriMana.Player.Status.Playing)
		{
			yield return null;
		}

		m_RawImage.material = m_CriPlayer.material;

		// The image stays hidden for 0.1 seconds after playback starts.
		yield return new WaitForSeconds(0.1f);

		/// 再生が開始したのでイメージを有効にする
		m_RawImage.enabled = true;
	}

	public void MovieStop()
	{
		m_CriPlayer.Stop();
		// Stopping fires the pending callback, so callers of Movie.MovieStop get their completion
		// notice here.
		CallBack();
	}

	private void CallBack()
	{
		if (m_Callback != null)
		{
			m_Callback();
		}
		m_Callback = null;
	}

	public void MoviePause()
	{
		if (m_CriPlayer.player.status != CriMana.Player.Status.Playing)
		{
			SBDebugManager.LogError("Movie not Playing");
			return;
		}

		// Pause toggles: the argument is the inverse of the current paused state.
		m_CriPlayer.Pause(!m_CriPlayer.player.IsPaused());
	}

	public void MovieRelease()
	{
		if (_criPlayer != null)
		{
			// MovieStop runs only when the material component exists, and it fires the callback
			// before that component is destroyed.
			MovieStop();
			GameObject.Destroy(m_CriPlayer);
		}

		UnbindCpk();
	}
}
