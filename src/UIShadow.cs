/*
 * Draws a flat-coloured copy of a UI graphic's triangles, offset by m_EffectDistance, beneath the
 * original.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIShadow : BaseMeshEffect
{
	[SerializeField]
	Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

	/// <summary>
	/// Vector2.down * -3 is (0, 3), three units upward.
	/// </summary>
	[SerializeField]
	Vector2 m_EffectDistance = Vector2.down * -3;

	[SerializeField]
	bool m_UseGraphicAlpha = true;

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive()) return;

		var verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);

		ModifyVertices(verts);

		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
	}

	void ModifyVertices(List<UIVertex> verts)
	{
		ApplyShadow(verts, 0, verts.Count, m_EffectDistance.x, m_EffectDistance.y);
	}

	void ApplyShadow(List<UIVertex> verts, int start, int end, float x, float y)
	{
		UIVertex vt;

		for (int i = start; i < end; i++)
		{
			vt = verts[i];
			// The unchanged vertex goes to the end and slot i becomes the shadow, so shadows draw
			// first and sit behind. end is fixed before the loop, so the appended copies are not
			// visited.
			verts.Add(vt);

			Vector3 v = vt.position;
			v.x    += x;
			v.y    += y;
			vt.position = v;

			var color = (Color32)m_EffectColor;
			if (m_UseGraphicAlpha) color.a = (byte)((color.a * verts[i].color.a) / 255f);
			vt.color = color;

			verts[i] = vt;
		}
	}
}
