/*
 * Slides and fades the player and enemy UI panels along x, and shows the wave text and heal gauge.
 * Each animation method is called once per frame: it adds BattleManager.masterDeltaTime to the
 * side's move or fade timer and passes the total to Move or Alpha, which hand it to
 * UtilBattle.ChangeValue. InitMove zeroes all four timers and has to be called between animations.
 * Otherwise the next one starts from the previous elapsed time, because the move methods of one
 * side share a timer. The player uses +IN_POS and the enemy -IN_POS, and they start at -START_POS
 * and +START_POS, so the two sides mirror each other.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleUI : MonoBehaviour
{
	/// <summary>
	/// X offsets: 600 is the off-screen start, 0 the normal spot, and 78 the pulled-in spot.
	/// </summary>
	private readonly float START_POS = 600f;
	private readonly float ORI_POS = 0f;
	private readonly float IN_POS = 78f;


	[SerializeField]
	private GameObject m_PlayerUI;
	[SerializeField]
	private GameObject m_EnemyUI;
	[SerializeField]
	private Text m_EnemyInfoText;
	[SerializeField]
	private Text m_WaveNoText;
	private int m_MaxWaveNo;

	[SerializeField]
	private BattleHealGauge m_HealGauge;

	private float m_PlayerMoveTime;
	private float m_PlayerfadeTime;
	private float m_EnemyMoveTime;
	private float m_EnemyfadeTime;

	private RectTransform m_PlayerRect;
	private CanvasGroup m_PlayerCanvasGroup;
	private RectTransform m_EnemyRect;
	private CanvasGroup m_EnemyCanvasGroup;

	//===========================
	//初期化
	//==============================
	public void Init(uint now, uint max)
	{
		// Caches the components every other method uses, so Init must run first. It parks the
		// player at x -600 and the enemy at +600.
		m_PlayerRect = m_PlayerUI.GetComponent<RectTransform>();
		m_PlayerCanvasGroup = m_PlayerUI.GetComponent<CanvasGroup>();
		m_EnemyRect = m_EnemyUI.GetComponent<RectTransform>();
		m_EnemyCanvasGroup = m_EnemyUI.GetComponent<CanvasGroup>();
		m_PlayerRect.anchoredPosition3D = new Vector3(-START_POS, 0, 0);
		m_EnemyRect.anchoredPosition3D = new Vector3(START_POS, 0, 0);
		m_HealGauge.Init(now, max);
	}

	//===========================
	//敵情報（combo効果説明）
	//==============================
	public void SetEenemyArmyInfo(string enemyInfoTxt, int nowWaveNo, int maxWaveNo)
	{
		m_EnemyInfoText.text = enemyInfoTxt;
		m_MaxWaveNo = maxWaveNo;
		SetNowWaveNo(nowWaveNo);
	}

	//===========================
	//現在のWAVE数変更
	//==============================
	public void SetNowWaveNo(int nowWaveNo)
	{
		// A maximum below 1 empties the text; current 2 with maximum 5 gives "2/5".
		if(m_MaxWaveNo >= 1)
		{
			m_WaveNoText.text = string.Format("{0}/{1}", nowWaveNo, m_MaxWaveNo);
		}
		else
		{
			m_WaveNoText.text = string.Empty;
		}
	}

	//===========================
	//ゲージ変更
	//==============================
	public void SetHealPoint(uint now, uint max)
	{
		// Only the current value reaches the gauge.
		m_HealGauge.SetValue(now);
	}

	//===========================
	//カメラ勘案処理
	//==============================
	public void InitMove()
	{
		m_PlayerMoveTime = 0f;
		m_PlayerfadeTime = 0f;
		m_EnemyMoveTime = 0f;
		m_EnemyfadeTime = 0f;
	}

	public void MoveOutPlayerUI( System.Action endCallback , bool skipFlag)
	{
		m_PlayerMoveTime += BattleManager.masterDeltaTime;
		// Per frame the accumulated time drives x from 78 back to 0 over a 0.3-second duration.
		Move(m_PlayerRect, m_PlayerMoveTime, 0.3f, IN_POS, ORI_POS,	endCallback, skipFlag);
	}

	public void MoveInPlayerUI( System.Action endCallback , bool skipFlag)
	{
		m_PlayerMoveTime += BattleManager.masterDeltaTime;
		Move(m_PlayerRect, m_PlayerMoveTime, 0.3f, ORI_POS, IN_POS,	endCallback, skipFlag);
	}

	public void FadeInPlayer( System.Action endCallback , bool skipFlag)
	{
		// At alpha 1 the fade timer does not advance and endCallback is not invoked.
		if(m_PlayerCanvasGroup.alpha != 1)
		{
			m_PlayerfadeTime += BattleManager.masterDeltaTime;
			Alpha(m_PlayerCanvasGroup, m_PlayerfadeTime, 0.4f, 0f, 1f, endCallback, skipFlag);
		}
	}


	public void SlideInPlayer( System.Action endCallback , bool skipFlag)
	{
		m_PlayerMoveTime += BattleManager.masterDeltaTime;
		// Slides from -600 all the way to 78 over 0.5 seconds.
		Move(m_PlayerRect, m_PlayerMoveTime, 0.5f, -START_POS, IN_POS, endCallback, skipFlag);
	}


	public void SetInPositionPlayer()
	{
		Vector3 inPos = m_PlayerRect.anchoredPosition3D;
		// Only x changes; y and z keep their current values.
		inPos.x = IN_POS;
		m_PlayerRect.anchoredPosition3D = inPos;
	}

	public void MoveOutEnemyUI( System.Action endCallback , bool skipFlag)
	{
		m_EnemyMoveTime += BattleManager.masterDeltaTime;
		Move(m_EnemyRect, m_EnemyMoveTime, 0.3f, -IN_POS, ORI_POS,	endCallback, skipFlag);
	}

	public void MoveInEnemyUI( System.Action endCallback , bool skipFlag)
	{
		m_EnemyMoveTime += BattleManager.masterDeltaTime;
		Move(m_EnemyRect, m_EnemyMoveTime, 0.3f, ORI_POS, -IN_POS,	endCallback, skipFlag);
	}

	/// <summary>
	/// Duration defaults to 0.4 seconds but can be set per call.
	/// </summary>
	public void FadeInEnemy( System.Action endCallback , bool skipFlag , float endTime = 0.4f)
	{
		m_EnemyfadeTime += BattleManager.masterDeltaTime;
		Alpha(m_EnemyCanvasGroup, m_EnemyfadeTime, endTime, 0f, 1f,	endCallback, skipFlag);
	}

	public void FadeOutEnemy( System.Action endCallback , bool skipFlag)
	{
		m_EnemyfadeTime += BattleManager.masterDeltaTime;
		Alpha(m_EnemyCanvasGroup, m_EnemyfadeTime, 0.4f, 1f, 0f, endCallback, skipFlag);
	}

	public void SlideInEnemy( System.Action endCallback , bool skipFlag)
	{
		m_EnemyMoveTime += BattleManager.masterDeltaTime;
		// Mirrors SlideInPlayer, ending at -78 instead of 78.
		Move(m_EnemyRect, m_EnemyMoveTime, 0.5f, START_POS, -IN_POS, endCallback, skipFlag);
	}

	//通常の横位置まで戻すもの
	public void SlideInOriginEnemy( System.Action endCallback , bool skipFlag)
	{
		m_EnemyMoveTime += BattleManager.masterDeltaTime;
		// Same slide as SlideInEnemy but ending at 0, not -78.
		Move(m_EnemyRect, m_EnemyMoveTime, 0.5f, START_POS, ORI_POS, endCallback, skipFlag);
	}

	public void SetInPositionEnemy()
	{
		Vector3 inPos = m_EnemyRect.anchoredPosition3D;
		inPos.x = -IN_POS;
		m_EnemyRect.anchoredPosition3D = inPos;
	}

	/// <summary>
	/// Puts both panels at x 0 at once, with no animation and no callback.
	/// </summary>
	public void SetMainPosition()
	{
		Vector3 inPos = m_PlayerRect.anchoredPosition3D;
		inPos.x = ORI_POS;
		m_PlayerRect.anchoredPosition3D = inPos;
		inPos = m_EnemyRect.anchoredPosition3D;
		inPos.x = ORI_POS;
		m_EnemyRect.anchoredPosition3D = inPos;
	}

	/// <summary>
	/// Without skipping, the cumulative elapsed time, range and duration go to ChangeValue, whose
	/// setter writes only x. With skipFlag, x jumps to endPos and endCallback runs immediately if
	/// given.
	/// </summary>
	void Move(RectTransform targetRect, float elapsedTime, float endTime, float StartPos, float endPos, System.Action endCallback, bool skipFlag)
	{
		//スキップしないとき
		if(!skipFlag)
		{
			UtilBattle.ChangeValue(elapsedTime, StartPos, endPos, endTime,	(float val) => 
				{
					Vector3 movePos = targetRect.anchoredPosition3D;
					movePos.x = val;
					targetRect.anchoredPosition3D = movePos;
				}, endCallback);
		}
		else
		{
			Vector3 endPosition = targetRect.anchoredPosition3D;
			endPosition.x = endPos;
			targetRect.anchoredPosition3D = endPosition;
			
			if(endCallback != null)
			{
				endCallback();
			}
		}
	}

	/// <summary>
	/// Same split as Move, applied to the canvas group's alpha.
	/// </summary>
	void Alpha(CanvasGroup targetCnvsGrp, float elapsedTime, float endTime, float StartAlpha, float endAlpha, System.Action endCallback, bool skipFlag)
	{
		//スキップしないとき
		if(!skipFlag)
		{
			UtilBattle.ChangeValue(elapsedTime, StartAlpha, endAlpha, endTime,	(float val) => 
				{
					targetCnvsGrp.alpha = val;
				}, endCallback);
		}
		else
		{
			targetCnvsGrp.alpha = endAlpha;
			
			if(endCallback != null)
			{
				endCallback();
			}
		}
	}
}
