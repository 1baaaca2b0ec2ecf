/*
 * Plays the victory cut-in. FirstInitialize creates the win child once and offsets it 302.5 units
 * on x. Initialize moves the story character under m_CharaParent, and disp hides the background
 * and child before showing the character. TimeLine plays the voice and sound, waits 3 seconds,
 * then fades a cover in and out, showing the background and hiding the character while it is
 * covered, and finally invokes the end callback. ResultBGShow gives the darkened backdrop used by
 * the result screens, without the child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleCutInAllWin : BattleCutInBase
{
	
	[SerializeField]
	private CanvasGroup m_BGGroup;
	[SerializeField]
	private CanvasGroup m_WhileOitGroup;
	[SerializeField]
	private Transform m_CharaParent;
	[SerializeField]
	protected GameObject m_CutInWinPref;
	private CutInChild m_CutInChild;

	private StoryChara m_Chara;
	private int m_Form;
	private int m_Face;
	private uint m_CharaID;

	public override void FirstInitialize()
	{
		base.FirstInitialize();
		
		m_CutInChild = GameObject.Instantiate(m_CutInWinPref).GetComponent<CutInChild>();
		UtilBattle.AttachObject(m_CutInChild.gameObject, this.transform);
		m_CutInChild.transform.localPosition = new Vector3(302.5f, 0, 0);
	}

	public override void Initialize(Hashtable hash, System.Action endCallback = null)
	{
		// "chara", "chara_form" and "chara_face" are required keys; a missing form or face makes
		// the unboxing throw. A null character is allowed.
		m_Chara = (StoryChara)hash["chara"];
		m_Form = (int)hash["chara_form"];
		m_Face = (int)hash["chara_face"];
		m_CharaID = 0;
		if(hash.ContainsKey("charaID"))
		{
			m_CharaID = (uint)hash["charaID"];
		}

		if(m_Chara != null)
		{
			// The local position is saved and restored because attaching to the new parent would
			// otherwise leave the character elsewhere.
			Vector3 localPosition = m_Chara.transform.localPosition;
			UtilBattle.AttachStoryCharaObject(m_Chara.gameObject, m_CharaParent);
			m_Chara.transform.localPosition = localPosition;
		}

		base.Initialize(endCallback);
	}

	public override void disp()
	{
		//開始する前は非表示にする
		m_BGGroup.gameObject.SetActive(false);
		m_CutInChild.hide();
		base.disp();
		if(m_Chara != null)
		{
			m_Chara.Show(m_Face, Vector3.zero, m_Form, false);
		}
	}

	public override void hide()
	{
		base.hide();
	}

	//スキップ
	public override void skip()
	{
		base.skip();
		// Skipping reactivates this object and shows the background at once, giving the end state
		// of TimeLine.
		this.gameObject.SetActive(true);
		m_BGGroup.gameObject.SetActive(true);
	}


	protected override IEnumerator TimeLine()
	{
		// Normal time scale is set before the cut-in timing starts.
		TimeManager.timeScale = 1;

		//戦場でのWinボイス
		UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.Win, m_CharaID);

		m_CutInChild.disp(false);
		SoundManager.PlaySE((uint)BattleConfig.eSeNo.Win);

		//ここで待機
		yield return UtilBattle.CreateWaitForSeconds(3f);

		// Waits one extra frame when the manager has no result data yet.
		if(SingletonMonoBehaviour<BattleManager>.Instance.IsNullResultData())
		{
			yield return null;
		}

		// Fades the cover from 0 to 1 over 0.3 seconds. The background switch and character hide
		// below happen only while it is fully opaque.
		yield return StartCoroutine(UtilBattle.ChangeValue(0, 1f, 0.3f, ChangeWhileOutAlpha));

		m_BGGroup.gameObject.SetActive(true);
		//背景が隠れたときにキャラを隠す
		if(m_Chara != null)
		{
			m_Chara.gameObject.SetActive(false);
		}

		yield return StartCoroutine(UtilBattle.ChangeValue(1f, 0, 0.5f, ChangeWhileOutAlpha));

		if(m_endCallback != null)
		{
			m_endCallback();
		}
	}

	private void ChangeWhileOutAlpha(float alpha)
	{
		m_WhileOitGroup.alpha = alpha;
	}

	//====================================
	// リザルト処理用
	//====================================
	//リザルトに適したバトルの展開を見せます
	public void ResultBGShow()
	{
		//背景を暗く
		m_BGGroup.gameObject.SetActive(true);
		//キャラホイはなし
		m_CutInChild.SetActive(false);
	}

}
