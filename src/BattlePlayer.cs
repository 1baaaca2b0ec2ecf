/*
 * Plays a player character's battle scenes: attack, damage, heal request and skill. Each scene is
 * passed to the BattleCutInManager singleton as a Hashtable of named values, and the card data
 * supplies the IDs, names, sounds and effects. The attack coroutine counts pending callbacks in
 * coluCnt, one for the cut-in and one per damaged target. It calls endCallback only after all of
 * them have reported back. Init must run before any directing method, because those methods read
 * m_CardData and m_Chara.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattlePlayer : BattleChara
{
    private StoryChara m_Chara;
    private Data_BattleUserCardDataList m_CardData;

    public uint CharaId
    {
        get { return m_CardData.mst_chara.CharaId; }
    }

    /// <summary>
    /// A null card marks an empty slot: the base is set up with zero HP and no effects, and the
    /// object is hidden. Otherwise charaObj must be non-null, because its scale is set here.
    /// </summary>
    public void Init(Data_BattleUserCardDataList chara_data, StoryChara charaObj, Sprite charaSpr, Sprite charaThumSpr, GameObject atkEff, GameObject crtAtkEff, GameObject cardskillEff, Sprite cardStandSpr )
    {
        m_CardData = chara_data;
        m_Chara = charaObj;

        if (m_CardData != null)
        {
            // 全プレイヤーの大きさを統一
            m_Chara.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);

            base.Init(true, m_CardData.hp, m_CardData.max_hp, charaSpr, charaThumSpr, atkEff, crtAtkEff, cardStandSpr, cardskillEff);

            Show();

            // 属性アイコン
            this.SetElementIcon(chara_data.mst_card.CardType);
        }
        else
        {
            base.Init(false, 0, 0, charaSpr, charaThumSpr, null, null, null, null);
            Hide();
        }
    }

    public override void DirectingAttack( List<BattleChara> targets, List<long>[] damageList, uint[] target_states, uint criticalType, System.Action endCallback = null )
    {
        m_DirectingCorou = StartCoroutine( _DirectingAttack( targets, damageList, target_states, criticalType, endCallback ) );
    }

    IEnumerator _DirectingAttack( List<BattleChara> targets, List<long>[] damageList, uint[] target_states, uint criticalType, System.Action endCallback )
    {
        int coluCnt = 0;

		Hashtable hash = new Hashtable();
		hash.Add("chara", m_Chara);
        int form = 0;
        int face = 0;
        // Always yields form 0 and face 1; the name is not used.
        SetATkStandData(m_Chara.Chara_Name(), ref form, ref face);
		hash.Add("chara_form", form);
		hash.Add("chara_face", face);

        // criticalType 1 picks the critical effect and sound; any other value uses the normal
        // ones.
        hash.Add("atkEff", criticalType == 1u ? GetCrtAttackEffect() : GetAttackEffect());
        hash.Add("criticalType", criticalType);
        hash.Add("charaID", m_CardData.mst_chara.CharaId);

        uint seNo = GetAtkSeNo( criticalType );
        hash.Add("atkSeNo", seNo );

		coluCnt++;
		SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn( BattleCutInManager.eCutInType.PlayerAttack, hash, 
        delegate ()
        {
			coluCnt--;
		});

        // Type 0 applies each target's first damage entry once, after 0.5 s. Any value other than
        // 0 or 1 shows no damage and only waits for the cut-in.
        if ( criticalType == 0u )
        {
            yield return UtilBattle.CreateWaitForSeconds( 0.5f ); 

            for (int t = 0; t < targets.Count; t++)
            {
                if (targets[t] == null) continue;
				coluCnt++;
				targets[t].DirectingDamage( damageList[t][0], target_states[t], true, 
                delegate ()
				{
					coluCnt--;
				} );
            }
		}
        else if( criticalType == 1u )
        {
            // ヒット１
            yield return UtilBattle.CreateWaitForSeconds( 0.5f );

            for (int t = 0; t < targets.Count; t++)
            {
                if (targets[t] == null) continue;
				coluCnt++;
				// The first entry is split into two hits by long division, so 101 shows as 50 and
				// 50. The root object shakes between the two hits.
				targets[t].DirectingDamage( damageList[t][0] / 2, target_states[t], true, 
                delegate ()
				{
					coluCnt--;
				} );
            }

			// ヒット２
			yield return UtilBattle.CreateWaitForSeconds( 0.1f );
            BattleManager.Instance.RootActionObj.shakeForDamage( 0.5f );
			yield return UtilBattle.CreateWaitForSeconds(0.1f);
			for (int t = 0; t < targets.Count; t++)
			{
				if (targets[t] == null) continue;
				coluCnt++;
				targets[t].DirectingDamage( damageList[t][0] / 2, target_states[t], true, 
                delegate ()
				{
					coluCnt--;
				} );
			}
		}

        // This runs before the wait below, so the last-attack voice and the 0.3 time scale start
        // while the hits are still playing. This method does not set the time scale back.
        if( BattleManager.Instance.GetBattleLog.last_attack )
        {
            UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.LastAttack, CharaId);
            TimeManager.timeScale = 0.3f;
        }

        // Polls once per frame. The do loop always yields at least one frame, even if every
        // callback has already fired.
        do{
            yield return null;
        }while( 0 < coluCnt );

        // ダメージ演出終了
        if (endCallback != null)
        {
            endCallback();
        }
    }

    public override void DirectingDamage( long damage, uint target_state, bool iconShakeFlag, System.Action endCallback )
    {
        // The damage voice plays on every hit, so the two hits of a critical attack play it twice.
        UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.Damage, CharaId);
        base.DirectingDamage(damage, target_state, iconShakeFlag, endCallback);
    }

    /// <summary>
    /// The glass effect shows for 0.5 s before the heal cut-in starts and is hidden 1.5 s after it
    /// starts. The hiding follows this timer, not the end of the cut-in, which reaches the caller
    /// through endCallback.
    /// </summary>
    protected override IEnumerator _DirectingRequestHeal( Hashtable requestHash, System.Action<Hashtable,System.Action> APIHeal, System.Action rejectHealCallback, System.Action endCallback)
    {
        m_HealGlassEff.SetActive( true );
        yield return UtilBattle.CreateWaitForSeconds( 0.5f );

        Hashtable hash = new Hashtable();
        hash.Add("chara", m_Chara);
        hash.Add("battle_chara", this);
        hash.Add("charaName", m_CardData.mst_chara.CharaName);
		hash.Add("requestHash", requestHash);
		hash.Add("APIHeal", APIHeal);
		hash.Add("rejectHealCallback", rejectHealCallback);
        hash.Add("charaID", m_CardData.mst_chara.CharaId);

        SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.Heal, hash, endCallback );

        yield return UtilBattle.CreateWaitForSeconds( 1.5f );

		m_HealGlassEff.SetActive( false );
    }

    /// <summary>
    /// Returns at once and passes endCallback to the cut-in. The cut-in receives the targets and
    /// the raw damage lists, so this class applies no damage itself.
    /// </summary>
    public override void DirectingSkill(List<BattleChara> targets, uint skillId, BattleConfig.eSkillType skillType, List<long>[] damageList, uint[] target_states, System.Action endCallback = null )
    {
        Hashtable hash = new Hashtable();
        hash.Add( "cardstand", m_CardStandSpr );
		hash.Add("charaIcon", this);
		hash.Add("targets", targets);
		hash.Add("skillType", skillType);
        hash.Add("skillName", m_CardData.mst_card.CardSkillName );
		hash.Add("damageList", damageList);
		hash.Add("target_states", target_states);
		hash.Add("skillEff", m_CardSkillEff);
        hash.Add("charaID", m_CardData.mst_chara.CharaId);

        SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.PlayerSkill, hash, endCallback);
    }

    public override void StopDirecting()
    {
        base.StopDirecting();

        if (m_HealGlassEff != null) m_HealGlassEff.SetActive(false);
    }

    public StoryChara GetStoryChara()
    {
        return m_Chara;
    }

    /// <summary>
    /// Fixed values that match what SetATkStandData gives the single-attack cut-in.
    /// BattlePlayerManager reads them when it builds double-attack data.
    /// </summary>
    public int GetForm()
    {
        return 0;
    }

    public int GetFace()
    {
        return 1;
    }

    public MasterCharaData GetMstChara()
    {
        return m_CardData.mst_chara;
    }

    public Vector2 GetCharaEyePos()
    {
        Vector2 eyePos = new Vector2(m_CardData.mst_chara.Chara_eye_pos_x, m_CardData.mst_chara.Chara_eye_pos_y);
        return eyePos;
    }

    public void SetATkStandData(string name, ref int form, ref int face)
    {
        form = 0;
        face = 1;
    }

    /// <summary>
    /// Maps the card's attack type to a sound number, critical when criticalType is 1 and normal
    /// otherwise. Any type other than the five listed returns 0.
    /// </summary>
    public uint GetAtkSeNo( uint criticalType )
    {
        uint seNo = 0;
        if( criticalType == 1u )
        {
            switch( (MasterCardData.eAtkType)m_CardData.mst_card.AtkType )
            {
            case MasterCardData.eAtkType.Slash01: seNo = (uint)BattleConfig.eSeNo.AtkSwordCri01; break;
            case MasterCardData.eAtkType.Slash02: seNo = (uint)BattleConfig.eSeNo.AtkSwordCri02; break;
            case MasterCardData.eAtkType.Slash03: seNo = (uint)BattleConfig.eSeNo.AtkSwordCri03; break;
            case MasterCardData.eAtkType.Claw01:  seNo = (uint)BattleConfig.eSeNo.AtkClawCri; break;
            case MasterCardData.eAtkType.Strike01:seNo = (uint)BattleConfig.eSeNo.AtkOtherCri; break;
            default:break;
            }
        }
        else
        {
            switch( (MasterCardData.eAtkType)m_CardData.mst_card.AtkType )
            {
            case MasterCardData.eAtkType.Slash01: seNo = (uint)BattleConfig.eSeNo.AtkSword01; break;
            case MasterCardData.eAtkType.Slash02: seNo = (uint)BattleConfig.eSeNo.AtkSword02; break;
            case MasterCardData.eAtkType.Slash03: seNo = (uint)BattleConfig.eSeNo.AtkSword03; break;
            case MasterCardData.eAtkType.Claw01:  seNo = (uint)BattleConfig.eSeNo.AtkClaw; break;
            case MasterCardData.eAtkType.Strike01:seNo = (uint)BattleConfig.eSeNo.AtkOther; break;
            default:break;
            }
        }

        return seNo;
    }
}
