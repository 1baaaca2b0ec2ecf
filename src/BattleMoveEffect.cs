/*
 * Shakes this object's world position around the point it had at Start, using two separate shakes.
 * The damage shake is built from the inspector values, and the effect shake is built at runtime by
 * InitEffectShake. Each frame, Update adds the active shake's offset to basePos in x and y only.
 * When a shake's offset comes back as exactly zero, the shake counts as finished: the
 * RectTransform's anchored position is reset and that shake's flag is cleared.
 */
using UnityEngine;

public class BattleMoveEffect : MonoBehaviour
{
    [Header("搖晃")]
    public Vector2 m_Cycle;
    public Vector2 m_Magnitude;

    private UtilShake damageShake;
    private UtilShake effectShake;
    private bool m_DamageShakeStart;
    private bool m_EffectShakeStart;
    private Vector3 basePos;
	private Vector3 initPos;
    private Vector3 shakePos;

    private RectTransform thisRectTrans;
	
	#region UnityMessage
	void Awake()
	{
        // 計算用
        thisRectTrans = null;

        m_DamageShakeStart = false;
        m_EffectShakeStart = false;
    }

	// Use this for initialization
	void Start ()
    {
        // ダメージを受けた時のシェイク設定
        damageShake = new UtilShake(m_Cycle.x, m_Cycle.y, m_Magnitude.x, m_Magnitude.y);

        // 計算用
        basePos = this.transform.position;
        // basePos is read only once, just above, so while a shake runs Update keeps placing the
        // object around its Start position even if it has been moved since.
        thisRectTrans = transform.GetComponent<RectTransform>();
        if (thisRectTrans != null)
        {
			initPos = thisRectTrans.anchoredPosition3D;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        shakePos = Vector3.zero;

        // ダメージを受けた
        if (m_DamageShakeStart)
        {
            shakePos = damageShake.getPos();
            if (shakePos != Vector3.zero)
            {
                Vector3 temp = this.transform.position;
                temp.x = basePos.x + shakePos.x;
                temp.y = basePos.y + shakePos.y;
                this.transform.position = temp;
            }
            else
            {
                if (thisRectTrans != null) thisRectTrans.anchoredPosition3D = initPos;
                m_DamageShakeStart = false;
            }
        }

        // 汎用エフェクト
        if (effectShake != null && m_EffectShakeStart)
        {
            // If both shakes run in the same frame, this later write wins, because it also starts
            // from basePos.
            shakePos = Vector3.zero;
            shakePos = effectShake.getPos();
            if (shakePos != Vector3.zero)
            {
                Vector3 temp = this.transform.position;
                temp.x = basePos.x + shakePos.x;
                temp.y = basePos.y + shakePos.y;
                this.transform.position = temp;
            }
            else
            {
                if (thisRectTrans != null) thisRectTrans.anchoredPosition3D = initPos;
                m_EffectShakeStart = false;
            }
        }
    }
	#endregion

    // ダメージシェイク
    public void shakeForDamage(float shakeTime)
    {
        // Start must have run first, because damageShake is created there.
        m_DamageShakeStart = true;
        damageShake.start(shakeTime);
    }

    // エフェクトシェイク初期化
    public void InitEffectShake( Vector2 cycle, Vector2 magnitude )
    {
        effectShake = new UtilShake(cycle.x, cycle.y, magnitude.x, magnitude.y);
    }

    // エフェクトシェイク
    public void ShakeForEffect(float shakeTime)
    {
        // InitEffectShake must be called first. Update skips the effect shake while effectShake is
        // null, but this method calls start on it directly.
        m_EffectShakeStart = true;
        effectShake.start(shakeTime);
    }
	
}
