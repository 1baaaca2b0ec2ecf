/*
 * Plays a two-character double-attack cut-in in two phases: an eye close-up, then the attack
 * itself. Initialize reads the character list, hit callback, targets and team from the hashtable,
 * hides the characters and their attack effects, and creates the two cut-in children on the first
 * call only. TimeLine parents the characters under the first child, offsets them by their eye
 * positions, then moves them under the second child and fires each character's effect, sound and
 * hit callback at staggered delays. On the battle's last attack it slows time and ends through the
 * end callback, leaving everything shown until hide re-parents the characters under this object
 * and hides them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleCutInDoubleAttack : BattleCutInBase
{
	/// <summary>
	/// Per-character input for the cut-in; TimeLine reads entries 0 and 1 directly, so the list
	/// needs at least two entries.
	/// </summary>
	public struct DblAtkCharaData
	{
		public StoryChara m_Chara;
		public int m_Form;
		public int m_Face;
		public int m_VoiceNo;
		public uint m_SoundNo;
		public GameObject m_AttackEff;
		public Vector2 m_Eyepos;
		public uint m_CharaId;

		public DblAtkCharaData(
			StoryChara chara, 
			int form, 
			int face, 
			int voiceNo, 
			uint soundNo,
			GameObject atkEff,
			Vector2 eyepos,
			uint charaId)
		{
			this.m_Chara = chara;
			this.m_Form = form;
			this.m_Face = face;
			this.m_VoiceNo = voiceNo;
			this.m_SoundNo = soundNo;
			this.m_AttackEff = atkEff;
			this.m_Eyepos = eyepos;
			this.m_CharaId = charaId;
		}
	}

	const int CONST_FIRST_INDEX = 0;
	const int CONST_SECOND_INDEX = 1;
	[SerializeField]
	[Header("眼神特寫")]
	CutInChild m_CutInDoubleAttack01Pref;
	[SerializeField]
	[Header("攻擊演出")]
	CutInChild m_CutInDoubleAttack02Pref;

	protected GameObject m_PlayAttackEff;

	private List<DblAtkCharaData> charaDataList;

	private System.Action<BattleCutInManager.sTargetsData, int> m_HitCallback;

	BattleCutInManager.sTargetsData m_TargetsData;

	BattleConfig.eActorsTeamType m_ActorsTeamType;

	CutInChild m_CutInDoubleAttack01;
	CutInChild m_CutInDoubleAttack02;

	public override void FirstInitialize()
	{
		base.FirstInitialize();
	}

	public override void Initialize(Hashtable hash, System.Action endCallback = null)
	{
		base.Initialize(hash, endCallback);

		if (hash.ContainsKey("charaDataList"))
		{
			// Characters start hidden, and attack effects are moved under this object and switched
			// off so TimeLine can enable them at hit time.
			charaDataList = (List<DblAtkCharaData>)hash["charaDataList"];
			for (int i = 0; i < charaDataList.Count; i++)
			{
				charaDataList[i].m_Chara.gameObject.SetActive(false);

				if (charaDataList[i].m_AttackEff != null)
				{
					Util.Attach(gameObject, charaDataList[i].m_AttackEff);
					charaDataList[i].m_AttackEff.SetActive(false);
				}
			}
		}

		// The team type is unboxed to an enum, so "actorsTeamType" must be present in the hash.
		m_HitCallback = (System.Action<BattleCutInManager.sTargetsData, int>)hash["HitCallback"];

		m_TargetsData = (BattleCutInManager.sTargetsData)hash["targetsData"];

		m_ActorsTeamType = (BattleConfig.eActorsTeamType)hash["actorsTeamType"];

		// The children are created once and reused; later Initialize calls only hide them.
		if( m_CutInDoubleAttack01 == null )
		{
			m_CutInDoubleAttack01 = CreateEffect( m_CutInDoubleAttack01Pref );
			m_CutInDoubleAttack01.hide();
		}
		else
		{
			m_CutInDoubleAttack01.hide();
		}

		if( m_CutInDoubleAttack02 == null )
		{
			m_CutInDoubleAttack02 = CreateEffect( m_CutInDoubleAttack02Pref );
			m_CutInDoubleAttack02.hide();
		}
		else
		{
			m_CutInDoubleAttack02.hide();
		}
	}
	
	/// <summary>
	/// Instantiates a cut-in child under this object, inactive, with all of its character image
	/// components disabled.
	/// </summary>
	CutInChild CreateEffect( CutInChild effPref )
	{
		CutInChild cutIn = GameObject.Instantiate( effPref );

		Util.Attach(gameObject, cutIn.gameObject);
		cutIn.SetActive(false);

		for (int i = 0; i < cutIn.CharaImgs.Length; i++)
		{
			cutIn.CharaImgs[i].enabled = false;
		}

		return cutIn;
	}

	public override void hide()
	{
		if (charaDataList != null)
		{
			for (int i = 0; i < charaDataList.Count; i++)
			{
				if (charaDataList[i].m_AttackEff != null)
				{
					charaDataList[i].m_AttackEff.SetActive(false);
				}

				if (charaDataList[i].m_Chara != null)
				{
					// Characters are moved back under this object before hiding, so they are not
					// left under a cut-in child.
					Util.Attach(this.gameObject, charaDataList[i].m_Chara.gameObject);
					charaDataList[i].m_Chara.Hide();
				}
			}
		}

		base.hide();
	}

	protected override IEnumerator TimeLine()
	{
		m_CutInDoubleAttack01.hide();
		m_CutInDoubleAttack02.hide();

		//呼び込むまで待つ
		do
		{
			// The loop always yields at least one frame, then keeps waiting until both children
			// exist.
			yield return null;
		}
		while( m_CutInDoubleAttack01 == null || m_CutInDoubleAttack02 == null );

		for (int i = 0; i < charaDataList.Count; i++)
		{
			charaDataList[i].m_Chara.gameObject.SetActive(true);

			// Each character i goes to CharaParents[i], so each child needs at least as many
			// parents as there are characters.
			UtilBattle.AttachObject(charaDataList[i].m_Chara.gameObject, m_CutInDoubleAttack01.CharaParents[i]);
			charaDataList[i].m_Chara.transform.localScale = new Vector3(1f, 1f, 1f);
			charaDataList[i].m_Chara.Show(charaDataList[i].m_Face, Vector3.zero, charaDataList[i].m_Form, false);
		}

		// Must run after the loop above, because it repositions the characters' roots after they
		// are parented and shown.
		SetCharaEyePosOffset();

		//子供の表示
		m_CutInDoubleAttack01.disp(false);

		//２回攻撃SE１
		SoundManager.PlaySE((uint)BattleConfig.eSeNo.DoubleAttackEye);

		//ＣＶ演出追加
		UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.DoubleAtk_First, charaDataList[ CONST_FIRST_INDEX ].m_CharaId, () => 
		{
			// The second voice starts from the first voice's completion callback, so the two play
			// in sequence; the timeline does not wait for either.
			UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.DoubleAtk_Second, charaDataList[ CONST_SECOND_INDEX ].m_CharaId);
		});		

		// Example timing with both effects present: 1.53 + 0.66 + 0.07 + 0.05 gives the first hit
		// at about 2.31 s, and + 0.19 + 0.05 gives the second at about 2.55 s.
		yield return UtilBattle.CreateWaitForSeconds(1.53f);

		for (int i = 0; i < charaDataList.Count; i++)
		{
			UtilBattle.AttachObject(charaDataList[i].m_Chara.gameObject, m_CutInDoubleAttack02.CharaParents[i]);
			charaDataList[i].m_Chara.transform.localScale = new Vector3(1f, 1f, 1f);
			charaDataList[i].m_Chara.Show(charaDataList[i].m_Face, Vector3.zero, charaDataList[i].m_Form, false);
		}

		//子供の表示
		m_CutInDoubleAttack02.disp(false);

		if (m_ActorsTeamType == BattleConfig.eActorsTeamType.Enemy)
		{
			m_CutInDoubleAttack02.PlayAnim("DoubleAttack_022");
		}
		else
		{
			m_CutInDoubleAttack02.PlayAnim("DoubleAttack_2");
		}

		yield return UtilBattle.CreateWaitForSeconds(0.66f);

		// On the last attack the second child's animation pauses and time slows to 0.3 before the
		// hits land.
		if(SingletonMonoBehaviour<BattleManager>.Instance.GetBattleLog.last_attack)
		{
			m_CutInDoubleAttack02.Pause();
			TimeManager.timeScale = 0.3f;
		}

		yield return UtilBattle.CreateWaitForSeconds(0.07f);

		// A character without an attack effect gets no sound and no hit callback.
		if (charaDataList[0].m_AttackEff != null)
		{
			charaDataList[0].m_AttackEff.SetActive(true);
			yield return UtilBattle.CreateWaitForSeconds(0.05f);

			//２回攻撃SE２キャラ１
			SoundManager.PlaySE(charaDataList[0].m_SoundNo);
			m_HitCallback(m_TargetsData, CONST_FIRST_INDEX);
		}

		yield return UtilBattle.CreateWaitForSeconds(0.19f);

		if (charaDataList[1].m_AttackEff != null)
		{
			charaDataList[1].m_AttackEff.SetActive(true);
			yield return UtilBattle.CreateWaitForSeconds(0.05f);

			//２回攻撃SE２キャラ２
			SoundManager.PlaySE(charaDataList[1].m_SoundNo);
			m_HitCallback(m_TargetsData, CONST_SECOND_INDEX);
		}

		// Ends early on the last attack: the children and effects stay visible and End is not
		// called, only the end callback.
		if(SingletonMonoBehaviour<BattleManager>.Instance.GetBattleLog.last_attack)
		{
			if (m_endCallback != null)
			{
				m_endCallback();
			}

			yield break;
		}

		yield return UtilBattle.CreateWaitForSeconds(0.55f);

		m_CutInDoubleAttack01.hide();
		m_CutInDoubleAttack02.hide();
		for (int i = 0; i < charaDataList.Count; i++)
		{
			if (charaDataList[i].m_AttackEff != null)
			{
				charaDataList[i].m_AttackEff.SetActive(false);
			}
			Util.Attach(this.gameObject, charaDataList[i].m_Chara.gameObject);
			charaDataList[i].m_Chara.Hide();
		}

		// Normal path: hides both children and the effects, re-parents and hides the characters,
		// then finishes.
		End();
	}

	/// <summary>
	/// Positions each character's root so its eye point lines up under the first child's image,
	/// scaled like that image. For example, a form 400 wide and 500 high at anchor (10, 0), with
	/// eye (250, 300) and image scale 1.5, gives x = (200 − 240) × 1.5 = −60 and y = (300 − 0 −
	/// 250) × 1.5 = 75.
	/// </summary>
	public void SetCharaEyePosOffset()
	{
		for (int i = 0; i < charaDataList.Count; i++)
		{
			RectTransform formRect = charaDataList[i].m_Chara.GetFormRectTrans();
			RectTransform cutInImage = m_CutInDoubleAttack01.CharaImgs[i].GetComponent<RectTransform>();
			RectTransform parent = charaDataList[i].m_Chara.gameObject.GetComponent<RectTransform>();

			float x = (formRect.rect.width / 2 - (charaDataList[i].m_Eyepos.x - formRect.anchoredPosition3D.x)) * cutInImage.localScale.x;
			float y = (charaDataList[i].m_Eyepos.y - formRect.anchoredPosition3D.y - formRect.rect.height / 2) * cutInImage.localScale.y;
			parent.anchoredPosition3D = new Vector3(x, y, 0.0f);
			parent.localScale = m_CutInDoubleAttack01.CharaImgs[i].GetComponent<RectTransform>().localScale;
		}
	}
}
