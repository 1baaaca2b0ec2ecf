/*
 * Draws a filled circle or circular sector as a UI graphic. OnPopulateMesh enforces at least three
 * ring vertices and has SetVertices fill in ring positions, fan triangles and UVs. It then feeds
 * them, with the graphic's colour, to the VertexHelper. radius scales the ring, and circumference,
 * from 0 to 1, sets the fraction of a full turn that the ring covers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 多角形Image
/// </summary>
public class PolygonalImage : PolygonalUIBase 
{
    /// <summary>半径</summary>
    [SerializeField]
    float m_Radius = 1;
    /// <summary>円周</summary>
    [Range(0,1)]
    [SerializeField]
    float m_Circumference = 1;

    #region PROPELTY
    /// <summary>
    /// 半径
    /// </summary>
    public float radius 
    { 
        get 
        { return m_Radius; }

        protected set 
        { m_Radius = value; }
    }

    public float circumference
    {
        get { return m_Circumference; }
        protected set{ m_Circumference = value; }
    }

    #endregion




    #region FUNC


    #region 頂点

    /// <summary>
    /// 頂点情報の作成
    /// </summary>
    /// <param name="vertices"></param>
    /// <param name="triangles"></param>
    void SetVertices( Vector3[] vertices , int[] triangles , Vector2[] uvs )
    {
        //頂点座標
        int vtxCenterPos = vertices.Length - 1;
        Vector2 center = Vector2.one / 2;

        vertices[vtxCenterPos] = Vector2.zero;
        vertices[vtxCenterPos].z = this.transform.position.z;
        uvs[vtxCenterPos] = center;

        // Example: 20 vertices and circumference 0.5 give 9 degrees per step, so ring vertices 0
        // to 20 run from 0 to 180 degrees, a half disc. At 1 the last ring vertex lands on the
        // first and closes the circle.
        float stepDegree = 360 * circumference / this.circleVertexNum;

        for (int i = 0; i < vtxCenterPos; i++)
        {
            float degree = (i) * stepDegree;

            int tri_idx = i * 3;
            
            //座標
            vertices[i] = PolygonalUIBase.GetNormalizeVector( degree ) * radius;
            vertices[i].z = this.transform.position.z;

            // Each ring vertex i forms a triangle with the centre and the next ring vertex,
            // building a fan around the centre.
            triangles[tri_idx + 0] = i % vertices.Length;
            triangles[tri_idx + 1] = vtxCenterPos % vertices.Length;
            triangles[tri_idx + 2] = (i + 1) % vertices.Length;
            
            // UVs map the unit circle onto the texture's inscribed circle around (0.5, 0.5).
            uvs[i] = center + PolygonalUIBase.GetNormalizeVector( degree ) * 0.5f;
        }
    }


    #region OverrideFunctions

    /// <summary>
    /// 描画メッシュの構築
    /// </summary>
    /// <param name="vh"></param>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        //円の最小頂点数チェック
        this.circleVertexNum = Mathf.Max(this.circleVertexNum, 3);

        //頂点の情報
        Vector3[] vertices = new Vector3[this.circleVertexNum + 1 /* 円の頂点 */ + 1 /* 中心点 */];
        // Holds three indices for each of the circleVertexNum + 1 passes that SetVertices makes
        // over the ring vertices.
        int[] triangles = new int[(this.circleVertexNum + 1) * 3];
        Vector2[] uvs = new Vector2[vertices.Length];

        //描画頂点設定
        SetVertices(vertices, triangles, uvs);

        List<UIVertex> stream = new List<UIVertex>();

        //頂点情報（色／uv）
        for (int i = 0; i < vertices.Length; i ++)
        {
            UIVertex vert = new UIVertex();

            vert.position = vertices[i];
            vert.color = this.color;
            vert.uv0 = uvs[i];

            stream.Add(vert);
        }

        // Clearing first replaces any mesh left from an earlier rebuild.
        vh.Clear();
        vh.AddUIVertexStream( stream , triangles.ToList() );
    }
    #endregion
    #endregion
    #endregion
}
