using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ゲームイメージ変形
/// </summary>
[RequireComponent( typeof( CanvasRenderer ) )]
[RequireComponent( typeof( RectTransform ) )]
public class DeformationalImage : Graphic {

	/// <summary>
	/// 材質
	/// </summary>
	[Header("--材質")]
	[SerializeField]
	Texture m_Texture;


	/// <summary>
	/// 頂点座標
	/// </summary>
	[Header("--頂點座標")]
	[SerializeField]
	Vector2[] m_Vertices = new Vector2[3];

	/// <summary>
	/// 再描画が必要かどうか
	/// </summary>
	private bool m_IsUpdate;

	/// <summary>
	/// 常時再描画するかどうか
	/// </summary>
	private bool m_IsLongUpdate;

	/// <summary>
	/// 頂点設定
	/// </summary>
	/// <param name="vec2List">Vec2リスト。</param>
	public void SetVertices(List<Vector2> vec2List)
	{
		// vec2List must hold at least m_Vertices.Length points or indexing throws; extra points
		// are ignored.
		for (int i = 0; i < m_Vertices.Length; i++)
		{
			m_Vertices[i].x = vec2List[i].x;
			m_Vertices[i].y = vec2List[i].y;
			m_IsUpdate = true;
		}
	}

	/// <summary>
	/// 頂点設定
	/// </summary>
	/// <param name="vec2List">Vec2リスト。</param>
	public void SetVerticesNoUpdate(List<Vector2> vec2List)
	{
		// Same copy without flagging a redraw; the new shape shows only once something else
		// dirties the graphic.
		for (int i = 0; i < m_Vertices.Length; i++)
		{
			m_Vertices[i].x = vec2List[i].x;
			m_Vertices[i].y = vec2List[i].y;
		}
	}

	/// <summary>
	/// 常時呼び出しを有効
	/// </summary>
	/// <param name="_isUpdate">アップデートを呼ぶかどうか</param>
	public void IsSetUpdate(bool _isUpdate)
	{
		m_IsLongUpdate = _isUpdate;
	}

	/// <summary>
	/// 変更を通知して再描画をリクエスト
	/// </summary>
	void Update()
	{
		if (m_IsUpdate)
		{
			// Cleared before SetAllDirty so each SetVertices causes one rebuild.
			m_IsUpdate = false;
			this.SetAllDirty();
		}

		if (m_IsLongUpdate)
		{
			// Continuous mode rebuilds the mesh every frame.
			this.SetAllDirty();
		}
	}

	/// <summary>
	/// 輪に必要な頂点数
	/// </summary>
	/// <value>The 輪 頂点 list.</value>
	public int circleVertexNum
	{
		// Vertex count plus two, e.g. 3 vertices give 5, used for the angle step and the triangle
		// array size.
		get { return m_Vertices.Length + 2; }
	}

	/// <summary>
	/// 材質
	/// </summary>
	/// <value>The main texture.</value>
	public override Texture mainTexture { get { return m_Texture; } }

	/// <summary>
	/// 頂点状態を設定
	/// </summary>
	/// <param name="triangles">Triangles.</param>
	/// <param name="uvs">Uvs.</param>
	void SetVerticesState(int[] triangles, Vector2[] uvs)
	{
		// 真ん中の頂点の位置
		int nStart = m_Vertices.Length - 1;
		// The last vertex is the centre at uv (0.5,0.5); with 3 vertices the others sit at 0 and
		// 72 degrees (360/5).
		Vector2 basePoint = Vector2.one / 2.0f;
		// 座標原点
		uvs[nStart] = basePoint;
		// 1頂点あたりの角度
		float radian = 360.0f / circleVertexNum;
		for (int i = 0; i < nStart; i++)
		{
			float ratio = i * radian;
			// 三角形のインデックス位置
			int index = i * 3;
			// 三角形の頂点インデックス
			triangles[index] = i % m_Vertices.Length;
			// Every triangle shares the centre vertex, forming a fan.
			triangles[index + 1] = (nStart) % m_Vertices.Length;
			triangles[index + 2] = (i + 1) % m_Vertices.Length;
			// 算出uv
			uvs[i] = basePoint + GetNormalizeVector(ratio) * 0.5f;
		}
	}

	/// <summary>
	/// OnPopulateMesh
	/// CanvasRenderer に指定された UI Graphic の ( UIVertex ) の頂点データを更新した際に CanvasRenderer へ引き渡す事になる頂点データの格納箇所を指定する
	/// </summary>
	/// <param name="vh">Vh.</param>
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		// Only the first (Length-1)*3 entries are filled; the rest stay 0 and form triangles with
		// no area.
		int[] triangles = new int[(circleVertexNum + 1) * 3];
		Vector2[] uvs = new Vector2[m_Vertices.Length];
		// 頂点状態を設定
		SetVerticesState(triangles, uvs);
		// 頂点リスト作成
		List<UIVertex> vertexList = new List<UIVertex>();
		for (int i = 0; i < m_Vertices.Length; i++)
		{
			UIVertex vertex = new UIVertex();
			// Positions follow m_Vertices, but UVs come from the fixed circular layout, so moving
			// a vertex stretches the texture.
			vertex.position = m_Vertices[i];
			vertex.color = color;
			vertex.uv0 = uvs[i];
			vertexList.Add(vertex);
		}
		// Cleared first so the mesh holds only this fan, not the default quad.
		vh.Clear();
		vh.AddUIVertexStream(vertexList, triangles.ToList());
	}

	/// <summary>
	/// 角度を使用方向ベクトルを取得
	/// </summary>
	/// <returns>The normalize vector.</returns>
	/// <param name="degree">Degree.</param>
	protected static Vector2 GetNormalizeVector(float degree)
	{
		return new Vector2(Mathf.Cos(degree * Mathf.Deg2Rad), Mathf.Sin(degree * Mathf.Deg2Rad));
	}
}
