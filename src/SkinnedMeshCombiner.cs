/*
 * Works in two passes over instances: the first collects transformed vertices, uvs, offset
 * triangle indices and the ordered union of shape names; the second writes them into the mesh and
 * rebuilds each shape frame by frame, placing each instance's deltas at the vertex offset it got
 * in the first pass. Instance order therefore fixes vertex offsets, submesh order and shape order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Combines several meshes into the target renderer's own sharedMesh object (callers keep a
/// reference to it): positions through each instance's matrix, one submesh per instance, blend
/// shapes merged by name.
/// </summary>
public class SkinnedMeshCombiner
{
    public void CombineMeshes(List<SkinnedMeshInstance> instances, SkinnedMeshRenderer target)
    {
        Mesh mesh = target.sharedMesh;
        // A new mesh is made only when the target has none; otherwise its contents are replaced in
        // place.
        if (mesh == null)
        {
            mesh = new Mesh();
            target.sharedMesh = mesh;
        }

        var vertices = new List<Vector3>();
        var uv = new List<Vector2>();
        var triangles = new List<int>();
        var subMeshes = new List<SubMeshDescriptor>();
        var shapeNames = new List<string>();
        foreach (var instance in instances)
        {
            // Start of this instance in the merged vertices: after instances of 100 and 50
            // vertices the third starts at 150, and its triangle index 3 becomes 153.
            int vertexStart = vertices.Count;
            Vector3[] instVertices = instance.Mesh.vertices;
            Vector2[] instUv = instance.Mesh.uv;
            for (int i = 0; i < instVertices.Length; i++)
            {
                vertices.Add(instance.Transform.MultiplyPoint3x4(instVertices[i]));
                // Missing uvs are padded with zero so uv keeps exactly one entry per merged
                // vertex.
                uv.Add(i < instUv.Length ? instUv[i] : Vector2.zero);
            }
            int[] instTriangles = instance.Mesh.triangles;
            // Each range starts at the merged triangle count before this instance's indices are
            // added, so it covers exactly them.
            subMeshes.Add(new SubMeshDescriptor(triangles.Count, instTriangles.Length));
            foreach (int index in instTriangles)
            {
                triangles.Add(index + vertexStart);
            }
            for (int i = 0; i < instance.Mesh.blendShapeCount; i++)
            {
                string name = instance.Mesh.GetBlendShapeName(i);
                // The first instance to use a name fixes its place; the same name in later
                // instances is kept once.
                if (!shapeNames.Contains(name))
                {
                    shapeNames.Add(name);
                }
            }
        }

        // Clear first, so the new triangles never point past the old vertex count.
        mesh.Clear();
        mesh.vertices = vertices.ToArray();
        mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.subMeshCount = subMeshes.Count;
        for (int i = 0; i < subMeshes.Count; i++)
        {
            mesh.SetSubMesh(i, subMeshes[i]);
        }

        foreach (string name in shapeNames)
        {
            // The merged shape gets as many frames as the instance with the most frames under this
            // name.
            int frameCount = 0;
            foreach (var instance in instances)
            {
                int index = instance.Mesh.GetBlendShapeIndex(name);
                if (index >= 0)
                {
                    frameCount = Mathf.Max(frameCount, instance.Mesh.GetBlendShapeFrameCount(index));
                }
            }
            for (int frame = 0; frame < frameCount; frame++)
            {
                // Instances lacking the shape or this frame keep zero deltas; the weight comes from
                // the first instance that has the frame.
                var deltas = new Vector3[vertices.Count];
                float weight = -1f;
                int offset = 0;
                foreach (var instance in instances)
                {
                    Mesh instMesh = instance.Mesh;
                    int index = instMesh.GetBlendShapeIndex(name);
                    if (index >= 0 && frame < instMesh.GetBlendShapeFrameCount(index))
                    {
                        if (weight < 0f)
                        {
                            weight = instMesh.GetBlendShapeFrameWeight(index, frame);
                        }
                        var instDeltas = new Vector3[instMesh.vertexCount];
                        instMesh.GetBlendShapeFrameVertices(index, frame, instDeltas, null, null);
                        for (int i = 0; i < instDeltas.Length; i++)
                        {
                            // Deltas are directions, so only the matrix's rotation and scale
                            // apply, not its translation.
                            deltas[offset + i] = instance.Transform.MultiplyVector(instDeltas[i]);
                        }
                    }
                    // offset grows for every instance, with or without the shape, so it matches
                    // that instance's vertex start from the first pass.
                    offset += instMesh.vertexCount;
                }
                mesh.AddBlendShapeFrame(name, weight, deltas, null, null);
            }
        }

        // Normals come from the merged triangles, not from the source meshes.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }
}
