/*
 * Two cut-in components built on BattleCutInBase share one pattern: values are read from a
 * Hashtable in Initialize, shown in disp, cleared in hide, and played in coroutines. The attack
 * cut-in takes optional entries from the table: a sprite, a story character with form and face, a
 * character ID, a critical type, an effect object and a sound number. It attaches the character
 * and effect, then picks a voice type before the base sees the table. Its Attack and Leave
 * coroutines time the effect, the sound and a move-and-fade exit. The boss-start cut-in creates
 * its child once in FirstInitialize, fills the child's images per use, and its TimeLine polls the
 * child until it reports the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class BattleCutInAttack : BattleCutInBase
{
    [SerializeField]
    protected Image m_CharaImage;
    [SerializeField] 
	protected CanvasGroup m_CharaCanvasGroup;
	[SerializeField]
	protected GameObject m_MoveObj;

    protected StoryChara m_Chara;
    protected int m_Form;
    protected int m_Face;
    protected uint m_SoundNo;
	protected uint m_CriticalType;
	protected GameObject m_AttackEff;
	protected GameObject m_PlayAttackEff;

	/// <summary>
	/// Neither this nor m_CriticalType is reset in Initialize, so each keeps its value from an
	/// earlier call when the table lacks its key.
	/// </summary>
	protected uint m_CharaID;
	protected BattleConfig.eBattleVoiceType m_VoiceType;


	public override void FirstInitialize()
	{
		base.FirstInitialize();
		// Until the table-based Initialize supplies an effect, hide and Attack find no effect and
		// skip it.
		m_PlayAttackEff = null;
	}

    public override void Initialize(Hashtable hash, System.Action endCallback = null)
    {
        m_Chara = null;
        m_Form = 0;
        m_Face = 0;

		if(hash.ContainsKey("chara_spr"))
		{
			m_CharaImage.SetSprite((Sprite)hash["chara_spr"], true);
            m_CharaImage.gameObject.SetActive(true);
		}
		else if(m_CharaImage != null)
		{
			m_CharaImage.gameObject.SetActive(false);
		}

		// When "chara" is present, "chara_form" and "chara_face" must be present too: unboxing the
		// missing (null) entry to int throws.
		if(hash.ContainsKey("chara"))
		{
			m_Chara = (StoryChara)hash["chara"];
			m_Form = (int)hash["chara_form"];
			m_Face = (int)hash["chara_face"];
			UtilBattle.AttachStoryCharaObject(m_Chara.gameObject, m_MoveObj.transform);
		}

		if(hash.ContainsKey("charaID"))
		{
			m_CharaID = (uint)hash["charaID"];
		}

		if(hash.ContainsKey("criticalType"))
		{
			m_CriticalType = (uint)hash["criticalType"];
		}

		if(hash.ContainsKey("atkEff"))
		{
			m_AttackEff = (GameObject)hash["atkEff"];

            if (m_AttackEff != null)
            {
				Util.Attach(this.gameObject, m_AttackEff);

				// This reference is the one that Attack switches on and off and that hide
				// deactivates and clears.
				m_PlayAttackEff = m_AttackEff;
			}
		}

		if(hash.ContainsKey("atkSeNo"))
		{
			m_SoundNo = (uint)hash["atkSeNo"];
		}

		//戦場ボイス
		m_VoiceType = BattleConfig.eBattleVoiceType.None;
		// No voice is chosen without a character ID. Critical type 1 gives Critical; otherwise the
		// integer Range(0, 3) excludes 3, so it returns 0, 1 or 2 and picks one of the three
		// attack voices.
		if (m_CharaID != 0)
		{
			//Voiceを再生
			if(m_CriticalType == 1)
			{
				m_VoiceType = BattleConfig.eBattleVoiceType.Critical;
			}
			else
			{
				BattleConfig.eBattleVoiceType[] atkVoice = new BattleConfig.eBattleVoiceType[]{
					BattleConfig.eBattleVoiceType.Atk_Weak,
					BattleConfig.eBattleVoiceType.Atk_Middle,
					BattleConfig.eBattleVoiceType.Atk_Strong
				};
				
				m_VoiceType = atkVoice[UnityEngine.Random.Range(0 , 3)];
			}
		}
        
        base.Initialize(hash, endCallback);
    }

	/// <summary>
	/// Leave fades m_CharaCanvasGroup down to 0, so this overload restores full opacity before the
	/// cut-in is reused.
	/// </summary>
	public override void Initialize( System.Action endCallback = null )
	{
		base.Initialize(endCallback);

		//アタックカットインを使っている場合は必ず100から始まるようにします。
		m_CharaCanvasGroup.alpha		= 1.0f;
	}

    //開始関数
    public override void disp()
    {
        base.disp();
    }

    //終了関数
    public override void hide()
    {
		// Both references are nulled after use, so a second hide call skips the effect and
		// character and only reaches base.hide.
		if((m_PlayAttackEff != null))
		{
			m_PlayAttackEff.SetActive(false);
			m_PlayAttackEff = null;
		}

		if(m_Chara != null)
        {
            m_Chara.Hide(null, null);
            m_Chara = null;
        }

        base.hide();
    }

	//アタックカットインのタイムライン処理
	protected IEnumerator Attack(uint soundNo)
	{
        if (m_PlayAttackEff != null)
        {
            m_PlayAttackEff.SetActive(true);
        }

        SoundManager.PlaySE(soundNo);

		yield return UtilBattle.CreateWaitForSeconds(0.3f);

		if(m_PlayAttackEff != null)
		{
			m_PlayAttackEff.SetActive(false);
		}
	}

    /// <summary>
    /// The move coroutine runs alongside the fade and is not awaited. The loop waits one frame at a
    /// time until the fade's completion delegate sets endFlag.
    /// </summary>
    protected virtual IEnumerator Leave(Vector3 startPos, Vector3 endPos, float endTime)
    {
        StartCoroutine(Move(m_MoveObj, startPos, endPos, endTime));

		bool endFlag = false;
		

		StartCoroutine( ChangeAlpha ( 1f ,  0f , endTime , delegate( float alpha  )
		{
			m_CharaCanvasGroup.alpha = alpha ; 
		} , delegate()
		{
			endFlag = true ; 
		} ) );


		while(!endFlag)
		{
			yield return null;
		}
		
    }
}

public class BattleCutInBossStart : BattleCutInBase
{
    [SerializeField]
    protected GameObject m_CutInBossPref;
    [SerializeField]
    protected UnityUIAtlas m_battleUIAtlas;
    private CutInChild m_CutInChild;


	public override void FirstInitialize()
	{
		base.FirstInitialize();

		// The prefab is instantiated only once here; Initialize and TimeLine use m_CutInChild, so
		// FirstInitialize has to run before them.
		m_CutInChild = GameObject.Instantiate(m_CutInBossPref).GetComponent<CutInChild>();
		UtilBattle.AttachObject(m_CutInChild.gameObject, this.transform);
	}
	//処理
	public override void Initialize(Hashtable hash , System.Action endCallback = null)
	{
		//アタック番号のキャラクター画像を設定する
		if(hash.ContainsKey("enemy_spr"))
		{
			m_CutInChild.CharaImg.SetSprite((Sprite)hash["enemy_spr"], true);
		}
		// "battle_num" is required. The "00" format pads to two digits, so 3 selects
		// "battle_bossappear_wave_03" and 12 selects "battle_bossappear_wave_12".
		uint attack_num = (uint)hash["battle_num"];
        Sprite spr;
        spr = m_battleUIAtlas.GetSprite("battle_bossappear_wave_" + (attack_num).ToString("00"));
        m_CutInChild.CharaImgs[0].SetSprite(spr, false);

		base.Initialize(endCallback);
	}

	//開始関数
	public override void disp()
	{
		// The child is hidden before base.disp and stays hidden until TimeLine calls its disp.
		m_CutInChild.hide();


		base.disp();
	}

	//終了関数
	public override void hide()
	{
		base.hide();
	}

	//タイムライン処理
	protected override IEnumerator TimeLine()
	{
		// The child is shown, then the sound plays after 1.5 seconds. The do-while checks CheckEnd
		// at least once and yields a frame per check; the child is hidden before End.
		m_CutInChild.disp(false);

		yield return UtilBattle.CreateWaitForSeconds(1.5f);

		SoundManager.PlaySE((uint)BattleConfig.eSeNo.FormidableEnemy02);
		bool endFlag = false;
		do{
			endFlag = m_CutInChild.CheckEnd();

			yield return null;
		}while(!endFlag);

		m_CutInChild.hide();

		End();
	}
}
