/*
 * Plays an opposing player character's battle scenes, built from card data the same way as
 * BattlePlayer but using the enemy cut-in type for attacks. Attacks and skills are passed to the
 * BattleCutInManager singleton as Hashtables. The attack coroutine counts pending callbacks in
 * coluCnt, one for the cut-in and one per damaged target, and calls endCallback only when all have
 * returned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattlePvPEnemy : BattleChara
{
    private StoryChara m_Chara;
    private Data_BattleUserCardDataList m_CardData;


    public uint CharaId
    {
        get { return m_CardData.mst_chara.CharaId; }
    }

    /// <summary>
    /// The 0.75 scale is applied whenever charaObj exists, even for an empty slot. A filled slot
    /// gets its HP and effects but is not explicitly shown. A null card gives zero HP, no effects
    /// and a hidden object.
    /// </summary>
    public void Init(Data_BattleUserCardDataList chara_data, StoryChara charaObj, Sprite charaSpr, Sprite charaThumSpr, GameObject atkEff, GameObject crtAtkEff, GameObject cardskillEff, Sprite cardStandSpr)
    {
        m_CardData = chara_data;
        m_Chara = charaObj;

        if( m_Chara != null )
            m_Chara.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);

        if (m_CardData != null)
        {
            base.Init( true, m_CardData.hp, m_CardData.max_hp, charaSpr, charaThumSpr, atkEff, crtAtkEff, cardStandSpr, cardskillEff);

            this.SetElementIcon(chara_data.mst_card.CardType);
        }
        else
        {
            base.Init(false, 0, 0, charaSpr, charaThumSpr, null, null, null, null);
            Hide();

        }
    }
    

    public override void DirectingAttack( List<BattleChara> targets, List<long>[] damageList, uint[] target_states, uint criticalType, System.Action endCallback = null)
    {
        m_DirectingCorou = StartCoroutine(_DirectingAttack(targets, damageList, target_states, criticalType, endCallback));
    }
    
        // 敵攻撃演出処理
    IEnumerator _DirectingAttack(List<BattleChara> targets, List<long>[] damageList, uint[] target_states, uint criticalType, System.Action endCallback )
    {
        int coluCnt = 0;
        int form = 0;
        int face = 0;
        // Always sets form 0 and face 1, whatever the name.
        SetATkStandData(m_Chara.Chara_Name(), ref form, ref face);

        // カットイン演出
        Hashtable hash = new Hashtable();
        hash.Add("chara", m_Chara);
        hash.Add("chara_form", form);
        hash.Add("chara_face", face);
        hash.Add("criticalType", criticalType);
        hash.Add("charaID", m_CardData.mst_chara.CharaId);

        uint seNo = GetAtkSeNo( criticalType );
        hash.Add("atkSeNo", seNo );

        // criticalType 1 selects the critical effect here, and the same value picked the critical
        // sound above.
        hash.Add("atkEff", criticalType == 1u ? GetCrtAttackEffect() : GetAttackEffect());
        coluCnt++;

        SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.EnemyAttack, hash, 
        delegate ()
        {
            coluCnt--;
        });

        // Type 0 shows each target's first damage entry once, after 0.5 s. Values other than 0 and
        // 1 show no damage and only wait for the cut-in.
        if( criticalType == 0u )
        {
            yield return UtilBattle.CreateWaitForSeconds(0.5f); 

            // ダメージ演出
            for (int t = 0; t < targets.Count; t++)
            {
                if (targets[t] == null) continue;

                coluCnt++;
                // The delegate lowers coluCnt when that target's damage display ends.
                targets[t].DirectingDamage(damageList[t][0], target_states[t], true,
                delegate ()
                {
                    coluCnt--;
                });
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
				// Long division splits the first entry into two hits, so 75 shows as 37 and 37.
				targets[t].DirectingDamage( damageList[t][0]/2, target_states[t], true, 
				delegate()
				{
					coluCnt--;
				} );
            }

			// ヒット２
			yield return UtilBattle.CreateWaitForSeconds( 0.1f );
            // The root object shakes for 0.5 s between the two hits.
            BattleManager.Instance.RootActionObj.shakeForDamage( 0.5f );
            yield return UtilBattle.CreateWaitForSeconds( 0.1f );
			for (int t = 0; t < targets.Count; t++)
			{
                if (targets[t] == null) continue;

                coluCnt++;
				targets[t].DirectingDamage( damageList[t][0]/2, target_states[t], true, 
				delegate()
				{
					coluCnt--;
				} );
			}
		}
            

        // Unlike BattlePlayer, this version plays no last-attack voice and changes no time scale.
        // The loop waits at least one frame, then until coluCnt is back to 0.
        do{
            yield return null;
        }while( 0 < coluCnt );
        
        if (endCallback != null)
        {
            endCallback();
        }
    }

    /// <summary>
    /// Uses the same PlayerSkill cut-in type as BattlePlayer. It returns at once, and endCallback
    /// goes to the cut-in.
    /// </summary>
    public override void DirectingSkill(List<BattleChara> targets, uint skillId, BattleConfig.eSkillType skillType, List<long>[] damageList, uint[] target_states, System.Action endCallback = null)
    {
        Hashtable hash = new Hashtable();
        hash.Add("cardstand", m_CardStandSpr);
        hash.Add("charaIcon", this);
        hash.Add("targets", targets);
        hash.Add("skillType", skillType);
        hash.Add("skillName", m_CardData.mst_card.CardSkillName);
        hash.Add("damageList", damageList);
        hash.Add("target_states", target_states);
        hash.Add("skillEff", m_CardSkillEff);
        hash.Add("charaID", m_CardData.mst_chara.CharaId);

        SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn(BattleCutInManager.eCutInType.PlayerSkill, hash, endCallback);
    }

    public StoryChara GetStoryChara()
    {
        return m_Chara;
    }

    /// <summary>
    /// Constants that match SetATkStandData. BattlePvPEnemyManager reads them when it builds
    /// double-attack data.
    /// </summary>
    public int GetForm()
    {
        return 0;
    }

    public int GetFace()
    {
        return 1;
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
    /// Picks a critical or normal sound from the card's attack type, using criticalType 1 for
    /// critical. Any attack type other than the five listed gives 0.
    /// </summary>
    public uint GetAtkSeNo(uint criticalType)
    {
        uint seNo = 0;
        if (criticalType == 1u)
        {
            switch ((MasterCardData.eAtkType)m_CardData.mst_card.AtkType)
            {
                case MasterCardData.eAtkType.Slash01: seNo = (uint)BattleConfig.eSeNo.AtkSwordCri01; break;
                case MasterCardData.eAtkType.Slash02: seNo = (uint)BattleConfig.eSeNo.AtkSwordCri02; break;
                case MasterCardData.eAtkType.Slash03: seNo = (uint)BattleConfig.eSeNo.AtkSwordCri03; break;
                case MasterCardData.eAtkType.Claw01: seNo = (uint)BattleConfig.eSeNo.AtkClawCri; break;
                case MasterCardData.eAtkType.Strike01: seNo = (uint)BattleConfig.eSeNo.AtkOtherCri; break;
                default: break;
            }
        }
        else
        {
            switch ((MasterCardData.eAtkType)m_CardData.mst_card.AtkType)
            {
                case MasterCardData.eAtkType.Slash01: seNo = (uint)BattleConfig.eSeNo.AtkSword01; break;
                case MasterCardData.eAtkType.Slash02: seNo = (uint)BattleConfig.eSeNo.AtkSword02; break;
                case MasterCardData.eAtkType.Slash03: seNo = (uint)BattleConfig.eSeNo.AtkSword03; break;
                case MasterCardData.eAtkType.Claw01: seNo = (uint)BattleConfig.eSeNo.AtkClaw; break;
                case MasterCardData.eAtkType.Strike01: seNo = (uint)BattleConfig.eSeNo.AtkOther; break;
                default: break;
            }
        }

        return seNo;
    }
}
