// Stand-in for UnityEngine.Mesh (engine host): arrays are copied in and out, submeshes over one
// index buffer, blend shape frames, real normals/bounds/tangents and CombineMeshes.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public sealed class Mesh : Object
    {
        sealed class Frame { public float weight; public Vector3[] vertices, normals, tangents; }
        sealed class Shape { public string name; public List<Frame> frames = new List<Frame>(); }

        // Stored arrays are never changed in place, only replaced, so a clone may share them.
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        /// <summary>
        /// Unity meshes also have colors and uv2 to uv8 channels; this stub keeps only the first uv
        /// set.
        /// </summary>
        Vector2[] m_Uv = new Vector2[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        /// <summary>
        /// These are plain int indices with no index format. Unity defaults to 16-bit indices and
        /// needs IndexFormat.UInt32 for meshes over 65535 vertices, while this stub has no such
        /// limit.
        /// </summary>
        int[] m_Indices = new int[0];
        List<SubMeshDescriptor> m_SubMeshes = new List<SubMeshDescriptor> { new SubMeshDescriptor(0, 0) };
        List<Shape> m_Shapes = new List<Shape>();
        Bounds m_Bounds;

        public Mesh() { }

        public int vertexCount => m_Vertices.Length;

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                int n = value == null ? 0 : value.Length;
                // Other channels follow a changed vertex count, as the engine resizes its buffer.
                if (n != m_Vertices.Length)
                {
                    if (m_Normals.Length > 0) Array.Resize(ref m_Normals, n);
                    if (m_Tangents.Length > 0) Array.Resize(ref m_Tangents, n);
                    if (m_Uv.Length > 0) Array.Resize(ref m_Uv, n);
                    if (m_BoneWeights.Length > 0) Array.Resize(ref m_BoneWeights, n);
                }
                m_Vertices = n == 0 ? new Vector3[0] : (Vector3[])value.Clone();
            }
        }

        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Channel(value, "normals") ?? m_Normals; } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Channel(value, "tangents") ?? m_Tangents; } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Channel(value, "uv") ?? m_Uv; } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = Channel(value, "boneWeights") ?? m_BoneWeights; } }
        public Matrix4x4[] bindposes { get { return (Matrix4x4[])m_Bindposes.Clone(); } set { m_Bindposes = value == null ? new Matrix4x4[0] : (Matrix4x4[])value.Clone(); } }

        T[] Channel<T>(T[] value, string what)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length == m_Vertices.Length) return (T[])value.Clone();
            Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return null;
        }

        // All triangle-topology submeshes, one after another; setting makes a single submesh.
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                for (int i = 0; i < m_SubMeshes.Count; i++)
                    if (m_SubMeshes[i].topology == MeshTopology.Triangles) all.AddRange(Indices(i));
                return all.ToArray();
            }
            set
            {
                if (!CheckTriangles(value)) return;
                // Unity recalculates the bounds when triangles are assigned; here m_Bounds keeps
                // its old value until RecalculateBounds is called.
                m_Indices = (int[])value.Clone();
                m_SubMeshes = new List<SubMeshDescriptor> { new SubMeshDescriptor(0, m_Indices.Length) };
            }
        }

        bool CheckTriangles(int[] t)
        {
            if (t == null) throw new ArgumentNullException("triangles");
            if (t.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return false; }
            foreach (int i in t)
                if (i < 0 || i >= m_Vertices.Length)
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + t.Length + ", VertexCount: " + m_Vertices.Length);
                    return false;
                }
            return true;
        }

        int[] Indices(int submesh)
        {
            var d = m_SubMeshes[submesh];
            var r = new int[d.indexCount];
            for (int i = 0; i < r.Length; i++) r[i] = m_Indices[d.indexStart + i] + d.baseVertex;
            return r;
        }

        public int[] GetTriangles(int submesh)
        {
            if (m_SubMeshes[submesh].topology == MeshTopology.Triangles) return Indices(submesh);
            Debug.LogError("Failed getting triangles. Submesh topology is lines or points.");
            return new int[0];
        }

        // Replaces one submesh's indices; the index buffer is laid out again in submesh order.
        public void SetTriangles(int[] triangles, int submesh)
        {
            // Unity's SetTriangles also has calculateBounds (true by default) and baseVertex
            // parameters; this stub has neither and leaves the bounds unchanged.
            if (submesh < 0 || submesh >= m_SubMeshes.Count) throw new IndexOutOfRangeException("Invalid submesh index " + submesh);
            if (!CheckTriangles(triangles)) return;
            var parts = new List<int[]>();
            for (int i = 0; i < m_SubMeshes.Count; i++) parts.Add(i == submesh ? triangles : Indices(i));
            var topologies = m_SubMeshes.ConvertAll(d => d.topology);
            topologies[submesh] = MeshTopology.Triangles;
            Layout(parts, topologies);
        }

        void Layout(List<int[]> parts, List<MeshTopology> topologies)
        {
            var all = new List<int>();
            m_SubMeshes = new List<SubMeshDescriptor>();
            for (int i = 0; i < parts.Count; i++)
            {
                m_SubMeshes.Add(new SubMeshDescriptor(all.Count, parts[i].Length, topologies[i]));
                all.AddRange(parts[i]);
            }
            m_Indices = all.ToArray();
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                if (value < 0) throw new ArgumentException("subMeshCount can't be negative");
                var list = new List<SubMeshDescriptor>(m_SubMeshes);
                if (list.Count > value) list.RemoveRange(value, list.Count - value);
                while (list.Count < value) list.Add(new SubMeshDescriptor(m_Indices.Length, 0));
                m_SubMeshes = list;
            }
        }

        public SubMeshDescriptor GetSubMesh(int index) { return m_SubMeshes[index]; }

        public void SetSubMesh(int index, SubMeshDescriptor desc)
        {
            if (index < 0 || index >= m_SubMeshes.Count) throw new IndexOutOfRangeException("Specified sub mesh index (" + index + ") is out of range. Must be less than subMeshCount (" + m_SubMeshes.Count + ").");
            if (desc.indexStart < 0 || desc.indexCount < 0 || desc.indexStart + desc.indexCount > m_Indices.Length)
                throw new ArgumentException("SubMesh index range [" + desc.indexStart + ";" + (desc.indexStart + desc.indexCount) + ") is out of bounds of the index buffer (" + m_Indices.Length + ").");
            var list = new List<SubMeshDescriptor>(m_SubMeshes);
            // The descriptor is stored as given; by default Unity also fills in its bounds,
            // firstVertex and vertexCount from the indices.
            list[index] = desc;
            m_SubMeshes = list;
        }

        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Area-weighted face normals summed per vertex; faces are clockwise from the front.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            var t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = m_Vertices[t[i]], b = m_Vertices[t[i + 1]], c = m_Vertices[t[i + 2]];
                var f = Vector3.Cross(b - a, c - a);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        // Tangents along +u from the uvs; without usable uvs, any direction orthogonal to the normal.
        public void RecalculateTangents()
        {
            int count = m_Vertices.Length;
            var su = new Vector3[count];
            var sv = new Vector3[count];
            var t = triangles;
            if (m_Uv.Length == count)
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    int i0 = t[i], i1 = t[i + 1], i2 = t[i + 2];
                    Vector3 e1 = m_Vertices[i1] - m_Vertices[i0], e2 = m_Vertices[i2] - m_Vertices[i0];
                    Vector2 d1 = m_Uv[i1] - m_Uv[i0], d2 = m_Uv[i2] - m_Uv[i0];
                    float det = d1.x * d2.y - d2.x * d1.y;
                    if (Mathf.Abs(det) < 1e-12f) continue;
                    Vector3 s = (e1 * d2.y - e2 * d1.y) / det, w = (e2 * d1.x - e1 * d2.x) / det;
                    su[i0] += s; su[i1] += s; su[i2] += s;
                    sv[i0] += w; sv[i1] += w; sv[i2] += w;
                }
            var result = new Vector4[count];
            for (int i = 0; i < count; i++)
            {
                Vector3 n = m_Normals.Length == count ? m_Normals[i] : Vector3.zero;
                Vector3 tan = su[i] - n * Vector3.Dot(n, su[i]);
                if (tan.sqrMagnitude < 1e-12f) tan = Vector3.Cross(n, Mathf.Abs(n.y) < 0.99f ? Vector3.up : Vector3.right);
                if (tan.sqrMagnitude < 1e-12f) tan = Vector3.right;
                tan = tan.normalized;
                result[i] = new Vector4(tan.x, tan.y, tan.z, Vector3.Dot(Vector3.Cross(n, tan), sv[i]) < 0f ? -1f : 1f);
            }
            m_Tangents = result;
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0];
            m_Uv = new Vector2[0]; m_BoneWeights = new BoneWeight[0]; m_Indices = new int[0];
            m_SubMeshes = new List<SubMeshDescriptor> { new SubMeshDescriptor(0, 0) };
            m_Shapes = new List<Shape>();
            m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public int blendShapeCount => m_Shapes.Count;
        public string GetBlendShapeName(int shapeIndex) { return m_Shapes[shapeIndex].name; }
        public int GetBlendShapeIndex(string blendShapeName) { return m_Shapes.FindIndex(s => s.name == blendShapeName); }
        public int GetBlendShapeFrameCount(int shapeIndex) { return m_Shapes[shapeIndex].frames.Count; }
        public float GetBlendShapeFrameWeight(int shapeIndex, int frameIndex) { return m_Shapes[shapeIndex].frames[frameIndex].weight; }
        public void ClearBlendShapes() { m_Shapes = new List<Shape>(); }

        public void GetBlendShapeFrameVertices(int shapeIndex, int frameIndex, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            var f = m_Shapes[shapeIndex].frames[frameIndex];
            CopyOut(f.vertices, deltaVertices);
            CopyOut(f.normals, deltaNormals);
            CopyOut(f.tangents, deltaTangents);
        }

        static void CopyOut(Vector3[] src, Vector3[] dst)
        {
            if (dst == null) return;
            if (dst.Length < src.Length) throw new ArgumentException("Blend shape delta array is smaller than the mesh vertex count (" + src.Length + ").");
            Array.Copy(src, dst, src.Length);
        }

        // Adds a frame to the shape of that name, or a new shape when there is none.
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            int n = m_Vertices.Length;
            if (deltaVertices == null || deltaVertices.Length != n || (deltaNormals != null && deltaNormals.Length != n) || (deltaTangents != null && deltaTangents.Length != n))
            {
                Debug.LogError("Mesh.AddBlendShapeFrame: wrong vertex count");
                return;
            }
            int index = GetBlendShapeIndex(shapeName);
            var shape = index >= 0 ? m_Shapes[index] : new Shape { name = shapeName };
            if (shape.frames.Count > 0 && frameWeight <= shape.frames[shape.frames.Count - 1].weight)
            {
                Debug.LogError("Mesh.AddBlendShapeFrame: frame weight must be larger than the previous frame's weight");
                return;
            }
            shape.frames.Add(new Frame
            {
                weight = frameWeight,
                vertices = (Vector3[])deltaVertices.Clone(),
                normals = deltaNormals == null ? new Vector3[n] : (Vector3[])deltaNormals.Clone(),
                tangents = deltaTangents == null ? new Vector3[n] : (Vector3[])deltaTangents.Clone()
            });
            if (index < 0) m_Shapes.Add(shape);
        }

        // Appends the instances in order; source blend shapes and skinning are not carried over.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            int total = 0;
            bool hasN = false, hasT = false, hasUv = false;
            for (int i = 0; i < combine.Length; i++)
            {
                var m = combine[i].mesh;
                if (m == null) { Debug.LogError("Combine mesh instance " + i + " is null"); continue; }
                total += m.vertexCount;
                hasN |= m.m_Normals.Length > 0; hasT |= m.m_Tangents.Length > 0; hasUv |= m.m_Uv.Length > 0;
            }
            var v = new Vector3[total];
            var n = new Vector3[hasN ? total : 0];
            var t = new Vector4[hasT ? total : 0];
            var uv = new Vector2[hasUv ? total : 0];
            var parts = new List<int[]>();
            int start = 0;
            foreach (var c in combine)
            {
                var m = c.mesh;
                if (m == null) continue;
                var mat = c.transform;
                for (int k = 0; k < m.vertexCount; k++)
                {
                    v[start + k] = useMatrices ? mat.MultiplyPoint3x4(m.m_Vertices[k]) : m.m_Vertices[k];
                    if (m.m_Normals.Length > 0) n[start + k] = useMatrices ? mat.MultiplyVector(m.m_Normals[k]).normalized : m.m_Normals[k];
                    if (m.m_Uv.Length > 0) uv[start + k] = m.m_Uv[k];
                    if (m.m_Tangents.Length > 0)
                    {
                        Vector4 tg = m.m_Tangents[k];
                        Vector3 d = useMatrices ? mat.MultiplyVector(new Vector3(tg.x, tg.y, tg.z)).normalized : new Vector3(tg.x, tg.y, tg.z);
                        t[start + k] = new Vector4(d.x, d.y, d.z, tg.w);
                    }
                }
                var idx = m.Indices(c.subMeshIndex);
                for (int k = 0; k < idx.Length; k++) idx[k] += start;
                parts.Add(idx);
                start += m.vertexCount;
            }
            Clear();
            m_Vertices = v; m_Normals = n; m_Tangents = t; m_Uv = uv;
            m_Bindposes = new Matrix4x4[0];
            if (mergeSubMeshes)
            {
                var all = new List<int>();
                foreach (var p in parts) all.AddRange(p);
                parts = new List<int[]> { all.ToArray() };
            }
            Layout(parts, parts.ConvertAll(p => MeshTopology.Triangles));
            RecalculateBounds();
        }

        protected internal override Object CloneAsset()
        {
            var m = (Mesh)MemberwiseClone();
            m.m_SubMeshes = new List<SubMeshDescriptor>(m_SubMeshes);
            m.m_Shapes = m_Shapes.ConvertAll(s => new Shape { name = s.name, frames = new List<Frame>(s.frames) });
            return m;
        }
    }
}
