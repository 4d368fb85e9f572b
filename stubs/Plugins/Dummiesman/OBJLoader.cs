// Stand-in for the Dummiesman OBJ loader plug-in: parses v/vt/vn/f (polygons fan-triangulated,
// negative indices relative to the end) into a GameObject with a MeshFilter and MeshRenderer.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Dummiesman
{
    public class OBJLoader
    {
        // OBJ is right-handed: x is mirrored and the winding reversed, so faces keep their front.
        // With splitByGroup each o/g starts a child object; otherwise the file is one mesh.
        public GameObject Load(string path, bool splitByGroup)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("File doesn't exist.");
                return null;
            }
            var root = new GameObject(Path.GetFileNameWithoutExtension(path));
            var pos = new List<Vector3>();
            var uvs = new List<Vector2>();
            var nors = new List<Vector3>();
            var faces = new List<string[]>();
            string group = "default";
            foreach (var raw in File.ReadLines(path))
            {
                var t = raw.Trim().Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0) continue;
                switch (t[0])
                {
                    case "v": pos.Add(new Vector3(-F(t, 1), F(t, 2), F(t, 3))); break;
                    case "vt": uvs.Add(new Vector2(F(t, 1), F(t, 2))); break;
                    case "vn": nors.Add(new Vector3(-F(t, 1), F(t, 2), F(t, 3))); break;
                    case "f": faces.Add(t); break;
                    case "o":
                    case "g":
                        if (!splitByGroup) break;
                        Build(root, group, faces, pos, uvs, nors);
                        group = t.Length > 1 ? t[1] : "default";
                        break;
                }
            }
            Build(root, group, faces, pos, uvs, nors);
            return root;
        }

        static float F(string[] t, int i)
        {
            return i < t.Length ? float.Parse(t[i], CultureInfo.InvariantCulture) : 0f;
        }

        static int Ref(string s, int count)
        {
            int i = int.Parse(s, CultureInfo.InvariantCulture);
            return i < 0 ? count + i : i - 1;
        }

        static void Build(GameObject root, string name, List<string[]> faces, List<Vector3> pos, List<Vector2> uvs, List<Vector3> nors)
        {
            if (faces.Count == 0) return;
            var map = new Dictionary<(int, int, int), int>();
            var v = new List<Vector3>();
            var uv = new List<Vector2>();
            var n = new List<Vector3>();
            var tris = new List<int>();
            bool allNormals = true;
            foreach (var f in faces)
            {
                var corner = new int[f.Length - 1];
                for (int c = 1; c < f.Length; c++)
                {
                    var p = f[c].Split('/');
                    var key = (Ref(p[0], pos.Count), p.Length > 1 && p[1].Length > 0 ? Ref(p[1], uvs.Count) : -1, p.Length > 2 && p[2].Length > 0 ? Ref(p[2], nors.Count) : -1);
                    if (!map.TryGetValue(key, out int index))
                    {
                        index = map[key] = v.Count;
                        v.Add(pos[key.Item1]);
                        uv.Add(key.Item2 >= 0 ? uvs[key.Item2] : Vector2.zero);
                        n.Add(key.Item3 >= 0 ? nors[key.Item3] : Vector3.zero);
                        allNormals &= key.Item3 >= 0;
                    }
                    corner[c - 1] = index;
                }
                for (int c = 1; c + 1 < corner.Length; c++)
                {
                    tris.Add(corner[0]); tris.Add(corner[c + 1]); tris.Add(corner[c]);
                }
            }
            faces.Clear();
            var mesh = new Mesh { name = name };
            mesh.vertices = v.ToArray();
            mesh.uv = uv.ToArray();
            mesh.triangles = tris.ToArray();
            if (allNormals) mesh.normals = n.ToArray();
            else mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            var child = new GameObject(name);
            child.transform.SetParent(root.transform, false);
            child.AddComponent<MeshFilter>().sharedMesh = mesh;
            // Every child gets a new Standard material named default; this stub never reads mtllib
            // or usemtl, unlike the Dummiesman loader, which loads the referenced .mtl file and
            // assigns its materials.
            child.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "default" };
        }
    }
}
