/*
 * Base for polygon-shaped UI graphics. It holds the ring vertex count, which its setter keeps at
 * three or more, and a texture returned as the graphic's main texture. It also offers a helper
 * that turns an angle in degrees into a unit vector.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 多角形
/// </summary>
[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(RectTransform))]
public abstract class PolygonalUIBase : Graphic
{
    /// <summary>テクスチャ</summary>
    [Header("--材質")]
    [SerializeField]
    private Texture m_Texture;
    /// <summary>円の頂点の数</summary>
    [Header("--頂點數量")]
    [SerializeField]
    private int m_VertexNum = 20;

    #region PROPERTY

    public int circleVertexNum
    {
        get
        { return this.m_VertexNum; }

        protected set
        { m_VertexNum = Mathf.Max(value, 3 /* Min VertexNum*/); }
    }


    /// <summary>
    /// テクスチャ
    /// </summary>
    public override Texture mainTexture
    { get { return this.m_Texture; } }
    #endregion



    #region FUNC
    protected static Vector2 GetNormalizeVector( float degree )
    {
        // For example, 90 degrees gives about (0, 1).
        return new Vector2(Mathf.Cos((degree) * Mathf.Deg2Rad), Mathf.Sin((degree) * Mathf.Deg2Rad));
    }
    #endregion
}
