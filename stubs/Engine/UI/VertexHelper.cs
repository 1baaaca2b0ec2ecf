// Stand-in for the Unity engine (UnityEngine.UI.VertexHelper): plain headless version for this project, backed by two lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount => vertices.Count;

        public int currentIndexCount => indices.Count;

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void AddVert(UIVertex v) => vertices.Add(v);

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            vertices.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = vertices[i];

        public void SetUIVertex(UIVertex vertex, int i) => vertices[i] = vertex;

        public void AddUIVertexStream(List<UIVertex> verts, List<int> newIndices)
        {
            // A null list throws here, whereas Unity passes over a null vertex or index list.
            int start = vertices.Count;
            vertices.AddRange(verts);
            foreach (int index in newIndices)
            {
                indices.Add(start + index);
            }
        }

        // Every three vertices make a triangle.
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = vertices.Count;
            vertices.AddRange(verts);
            for (int i = 0; i < verts.Count; i++)
            {
                indices.Add(start + i);
            }
        }

        // The triangles as a flat vertex list (three a triangle).
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in indices)
            {
                stream.Add(vertices[index]);
            }
        }

        public void Dispose() => Clear();
    }
}
