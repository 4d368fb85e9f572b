/*
 * Copies blend shape deltas between Unity meshes, either rotated per vertex or converted to world
 * space, and merges a base (head) mesh with one or more other meshes into a single new mesh.
 * Merging joins vertices, UVs and triangles in order. Each source is placed through its Transform
 * or matrix, and triangle indices are offset by the vertices written before it. Submeshes and
 * blend shape frames are then built, with deltas paired across meshes by shape name. An optional
 * MeshVerticesPairJson then snaps listed vertices of each added mesh onto a base vertex, so pair
 * indices are local to their own source mesh and are offset by the vertex counts that come before
 * it. SkinnedMeshInstance carries a mesh and matrix to SkinnedMeshCombiner for the skinned
 * variant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static MeshVerticesPairSelectorTools;

/// <summary>
/// Static helpers only, with no fields; each merge method reads its inputs' current vertex, UV and
/// blend shape data at call time.
/// </summary>
public class BlendShapeUtility
{
    /// <summary>
    /// 根据srcMesh的值重现创建新的Mesh
    /// </summary>
    /// <param name="srcMesh">原始Mesh</param>
    /// <param name="dstMesh">添加BlendShape的Mesh</param>
    public static void FitBlendshape(Mesh srcMesh, Mesh dstMesh)
    {
        // Copies each of srcMesh's blend shapes onto dstMesh, rotating every vertex delta by the
        // rotation that turns the source normal into the destination normal at that vertex index.
        // dstMesh needs at least as many vertices as srcMesh, in matching order, because both
        // normal arrays are read with the source count. With no shapes in srcMesh, dstMesh is left
        // untouched and an error is logged.
        if (srcMesh.blendShapeCount > 0)
        {
            Debug.Log(string.Format("{0} BlendShapes In Mesh", srcMesh.blendShapeCount));

            //法线方向
            srcMesh.RecalculateNormals();
            // Both meshes' normals are rebuilt in place from their triangles, so srcMesh is
            // modified too; the rotations below depend on these fresh normals.
            dstMesh.RecalculateNormals();

            var numVertex = srcMesh.vertices.Length;

            //顶点转向
            var rotationArray = new Quaternion[numVertex];
            for (int i = 0; i < numVertex; i++)
            {
                // Example: a source normal of (0,1,0) and a destination normal of (1,0,0) give a
                // 90 degree turn, so a delta of (0,0.1,0) becomes (0.1,0,0).
                rotationArray[i] = Quaternion.FromToRotation(srcMesh.normals[i], dstMesh.normals[i]);
            }

            //处理每一个BlendShape
            dstMesh.ClearBlendShapes();
            var count = srcMesh.blendShapeCount;
            for (int i = 0; i < count; i++)
            {
                var numFrame = srcMesh.GetBlendShapeFrameCount(i);
                var targetShapeName = srcMesh.GetBlendShapeName(i);

                //BlendShape信息
                Debug.Log(string.Format("BlendShape {0} framecount {1} name {2}",
                    i, numFrame, targetShapeName));


                var srcBlendShapeVertices = new Vector3[numVertex];
                var dstBlendShapeVertices = new Vector3[numVertex];

                // Only frame 0 of each source shape is read, and it is added back as a single
                // frame at weight 100 whatever its original weight.
                srcMesh.GetBlendShapeFrameVertices(i, 0, srcBlendShapeVertices, null, null);
                srcBlendShapeVertices.CopyTo(dstBlendShapeVertices, 0);
                
                //转向顶点
                for (int j = 0; j < numVertex; j++)
                {
                    dstBlendShapeVertices[j] = rotationArray[j] * srcBlendShapeVertices[j];
                }

                // AddBlendShapeFrame on an existing name appends a frame to that shape, so a name
                // already present is logged and skipped instead.
                if (dstMesh.GetBlendShapeIndex(targetShapeName) >= 0)
                {
                    Debug.LogError("dstMesh already has BlendShape:" + targetShapeName);
                }
                else
                {
                    dstMesh.AddBlendShapeFrame(targetShapeName, 100, dstBlendShapeVertices, null, null);
                }
            }
        }
        else
        {
            Debug.LogError("No BlendShape in Src Mesh");
        }

    }

    //根据VerticesPair自定义混合两个Mesh
    public static Mesh CombineMeshWithVerticesPair(Transform headTransform, Mesh head, Transform oralTransform, Mesh oral, MeshVerticesPairJson pair, string blendShapePrefix)
    {

        // Merges head and oral into a new mesh in world space. Head vertices take indices 0 to
        // headCount-1 and oral vertices follow, each placed with its Transform's TransformPoint.
        // UVs are read per vertex, so each source needs one UV for every vertex, and neither
        // Transform may be null here.
        Mesh mesh = new Mesh();
        var vertices = new Vector3[head.vertices.Length + oral.vertices.Length];
        var uv = new Vector2[head.uv.Length + oral.uv.Length];
        var triangles = new int[head.triangles.Length + oral.triangles.Length];
        int headVerticesCount = head.vertices.Length;
        int verticesLength = vertices.Length;
        Vector3[] headVertices = head.vertices;
        Vector3[] oralVertices = oral.vertices;
        Vector2[] headUV = head.uv;
        Vector2[] oralUV = oral.uv;
        for (int i = 0; i < verticesLength; i++)
        {
            if (i < headVerticesCount)
            {
                vertices[i] = headTransform.TransformPoint(headVertices[i]);
                uv[i] = headUV[i];
            }
            else
            {
                vertices[i] = oralTransform.TransformPoint(oralVertices[i - headVerticesCount]);
                uv[i] = oralUV[i - headVerticesCount];
            }
        }
        int headTrianglesCount = head.triangles.Length;
        int trianglesLength = triangles.Length;
        int[] headTriangles = head.triangles;
        int[] oralTriangles = oral.triangles;
        for (int i = 0; i < trianglesLength; i++)
        {
            if (i < headTrianglesCount)
            {
                triangles[i] = headTriangles[i];
            }
            else
            {
                // Oral indices are shifted past the head's vertices; e.g. with 500 head vertices,
                // oral triangle index 3 becomes 503.
                triangles[i] = oralTriangles[i - headTrianglesCount] + headVerticesCount;
            }
        }

        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;

        //合并submesh
        var subMesh1Des = new UnityEngine.Rendering.SubMeshDescriptor(0, head.triangles.Length);
        // Submesh 0 covers the whole head index range and submesh 1 the oral range right after it,
        // so each source's own submeshes are folded into one range each.
        var subMesh2Des = new UnityEngine.Rendering.SubMeshDescriptor(head.triangles.Length, oral.triangles.Length);
        mesh.subMeshCount = 2;
        mesh.SetSubMesh(0, subMesh1Des);
        mesh.SetSubMesh(1, subMesh2Des);


        var numVertex = head.vertexCount + oral.vertexCount;
        // Blend shapes are merged only when both meshes have shapes and the counts match;
        // otherwise an error is logged and the mesh is returned without any.
        if (head.blendShapeCount > 0 && oral.blendShapeCount > 0 && head.blendShapeCount == oral.blendShapeCount)
        {
            var verticeArray = new Vector3[numVertex];
            var headVerticesArray = new Vector3[head.vertexCount];
            var oralVerticesArray = new Vector3[oral.vertexCount];
            var count = head.blendShapeCount;
            for (int i = 0; i < count; i++)
            {
                var targetShapeName = head.GetBlendShapeName(i);
                var headFrameCount = head.GetBlendShapeFrameCount(i);
                // The oral partner is found by prefix plus head shape name, e.g. prefix "Teeth_"
                // with head shape "Open" looks up "Teeth_Open".
                var oralBlendShapeIndex = oral.GetBlendShapeIndex(blendShapePrefix + targetShapeName);
                // When no partner exists this keeps Math.Min at the head's frame count, e.g. a
                // head shape with 3 frames still yields 3 frames.
                int oralFrameCount = int.MaxValue;
                if (oralBlendShapeIndex >= 0)
                {
                    oralFrameCount = oral.GetBlendShapeFrameCount(oralBlendShapeIndex);
                }
                var minFrameCount = Math.Min(headFrameCount, oralFrameCount);
                for (int j = 0; j < minFrameCount; j++)
                {
                    var w = head.GetBlendShapeFrameWeight(i, j);
                    head.GetBlendShapeFrameVertices(i, j, headVerticesArray, null, null);
                    // Without a partner, oral vertices get zero deltas, so they stay still while
                    // the head moves.
                    if (oralBlendShapeIndex >= 0)
                        oral.GetBlendShapeFrameVertices(oralBlendShapeIndex, j, oralVerticesArray, null, null);
                    else
                        Array.Clear(oralVerticesArray, 0, oralVerticesArray.Length);

                    for (int k = 0; k < numVertex; k++)
                    {
                        if (k < head.vertexCount)
                        {
                            // TransformVector applies the Transform's rotation and scale but not
                            // its position, which suits deltas because they are offsets rather
                            // than points.
                            verticeArray[k] = headTransform.TransformVector(headVerticesArray[k]);
                        }
                        else
                        {
                            verticeArray[k] = oralTransform.TransformVector(oralVerticesArray[k - head.vertexCount]);
                        }
                    }

                    // Each frame keeps the head frame's weight and the head shape's name without
                    // the prefix.
                    mesh.AddBlendShapeFrame(targetShapeName, w, verticeArray, null, null);
                }
            }
        }
        else
        {
            Debug.LogError("Blend Shape not Match");
        }

        // Normals are computed here from the positions before pair snapping.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        if (pair != null)
        {
            for (int i = 0; i < pair.items.Count; i++)
            {
                var pairItem = pair.items[i];
                // Each pair item anchors on keyArray[0], a head vertex, and valueArray[0], an oral
                // vertex; further key entries are not read. Indices are local to each source mesh.
                int headVerticeIndex = pairItem.keyArray[0];
                int oralVerticeIndex = pairItem.valueArray[0];
                //融合参考点，计算多个牙齿点相对于融合参考点的向量，对头部点位也相对于融合参考点
                Vector3 headVertexCombine = headTransform.TransformPoint(head.vertices[headVerticeIndex]);
                Vector3 oralVertexCombine = oralTransform.TransformPoint(oral.vertices[oralVerticeIndex]);
                // The oral anchor is moved onto the head vertex's world position, and the
                // remaining listed oral vertices shift by the same offset. Example: head (0,1,0)
                // and anchor (0,0.9,0) give an offset of (0,0.1,0), moving another oral vertex
                // from (0.1,0.8,0) to (0.1,0.9,0).
                vertices[headVerticesCount + oralVerticeIndex] = headVertexCombine;
                for (int j = 1; j < pairItem.valueArray.Count; j++)
                {
                    oralVerticeIndex = pairItem.valueArray[j];
                    var oralVertex = oralTransform.TransformPoint(oral.vertices[oralVerticeIndex]);
                    vertices[headVerticesCount + oralVerticeIndex] = oralVertex + (headVertexCombine - oralVertexCombine);
                }
            }
        }
        // vertices still holds the merged positions from earlier, so reassigning it applies only
        // the snapped changes on top; blend shape deltas are unchanged.
        mesh.vertices = vertices;
        return mesh;
    }

    //根据VerticesPair自定义混合两个Mesh
    public static Mesh CombineMeshBuildinWithVerticesPair(Transform headTransform, Mesh head, Transform oralTransform, Mesh oral, MeshVerticesPairJson pair)
    {

        // Uses Unity's CombineMeshes with each Transform's localToWorldMatrix, or identity when
        // the Transform is null, and default options, which merge both sources into one submesh.
        // The code below assumes the combined vertex buffer lists all head vertices first, then
        // the oral ones.
        Mesh mesh = new Mesh();
        CombineInstance[] combineInstances = new CombineInstance[2];
        combineInstances[0].mesh = head;
        combineInstances[0].transform = headTransform == null ? Matrix4x4.identity : headTransform.localToWorldMatrix;
        combineInstances[1].mesh = oral;
        combineInstances[1].transform = oralTransform == null ? Matrix4x4.identity : oralTransform.localToWorldMatrix;
        mesh.CombineMeshes(combineInstances);

        var numVertex = head.vertexCount + oral.vertexCount;
        // Shape names are matched here without a prefix, and nothing fills in a missing partner:
        // oral must contain each head shape name with at least as many frames.
        if (head.blendShapeCount > 0 && oral.blendShapeCount > 0 && head.blendShapeCount == oral.blendShapeCount)
        {
            var verticeArray = new Vector3[numVertex];
            var headVerticesArray = new Vector3[head.vertexCount];
            var oralVerticesArray = new Vector3[oral.vertexCount];
            var count = head.blendShapeCount;
            for (int i = 0; i < count; i++)
            {
                var frameCount = head.GetBlendShapeFrameCount(i);
                for (int j = 0; j < frameCount; j++)
                {
                    var targetShapeName = head.GetBlendShapeName(i);
                    var w = head.GetBlendShapeFrameWeight(i, j);
                    head.GetBlendShapeFrameVertices(i, j, headVerticesArray, null, null);
                    oral.GetBlendShapeFrameVertices(oral.GetBlendShapeIndex(targetShapeName), j, oralVerticesArray,
                        null, null);

                    for (int k = 0; k < numVertex; k++)
                    {
                        if (k < head.vertexCount)
                        {
                            // MultiplyVector applies the matrix's rotation and scale but not its
                            // translation, as deltas need.
                            verticeArray[k] = combineInstances[0].transform.MultiplyVector(headVerticesArray[k]);
                        }
                        else
                        {
                            verticeArray[k] = combineInstances[1].transform.MultiplyVector(oralVerticesArray[k - head.vertexCount]);
                        }
                    }

                    mesh.AddBlendShapeFrame(targetShapeName, w, verticeArray, null, null);
                }
            }
        }

        //混合参考点，计算总混合点在参考点

        if (pair != null)
        {

            // Only each pair's anchor vertex is snapped here; the other entries in valueArray are
            // not moved.
            var headVerticesIndexStart = head.vertexCount;
            var combineVertices = mesh.vertices;

            for (int i = 0; i < pair.items.Count; i++)
            {
                var pairItem = pair.items[i];
                int headVerticeIndex = pairItem.keyArray[0];
                int oralVerticeIndex = pairItem.valueArray[0];
                //融合参考点，计算多个牙齿点相对于融合参考点的向量，对头部点位也相对于融合参考点
                Vector3 headVertexCombine = combineInstances[0].transform.MultiplyPoint3x4(head.vertices[headVerticeIndex]);
                Vector3 oralVertexCombine = combineInstances[1].transform.MultiplyPoint3x4(oral.vertices[oralVerticeIndex]);
                // The combined index is the head vertex count plus the oral-local index, e.g. 500
                // head vertices and oral index 7 give 507.
                combineVertices[headVerticesIndexStart + oralVerticeIndex] = headVertexCombine;
            }

            mesh.vertices = combineVertices;
        }


        return mesh;
    }


    //根据VerticesPair自定义混合两个SkinnedMesh
    public static void CombineSkinnedMeshWithVerticesPair(Transform headTransform, Mesh head, Transform oralTransform, Mesh oral, MeshVerticesPairJson pair, SkinnedMeshRenderer smr)
    {

        // The renderer's shared mesh is captured here, before the combiner runs; the pair snapping
        // below reads and writes this same object.
        var mesh = smr.sharedMesh;
        SkinnedMeshInstance instance1 = new SkinnedMeshInstance();
        instance1.Mesh = head;
        instance1.Transform = headTransform == null ? Matrix4x4.identity : headTransform.localToWorldMatrix;
        SkinnedMeshInstance instance2 = new SkinnedMeshInstance();
        instance2.Mesh = oral;
        instance2.Transform = oralTransform == null ? Matrix4x4.identity : oralTransform.localToWorldMatrix;
        List<SkinnedMeshInstance> instanceList = new List<SkinnedMeshInstance>();
        instanceList.Add(instance1);
        instanceList.Add(instance2);
        SkinnedMeshCombiner combiner = new SkinnedMeshCombiner();
        // SkinnedMeshCombiner receives both instances and the renderer; only Mesh and Transform
        // are filled on each instance.
        combiner.CombineMeshes(instanceList, smr);

        if (pair != null)
        {
            // Snapping mirrors the built-in variant: each pair's oral anchor, offset by the head's
            // vertex count, takes the head vertex's transformed position.
            var headVerticesIndexStart = head.vertexCount;
            var combineVertices = mesh.vertices;

            for (int i = 0; i < pair.items.Count; i++)
            {
                var pairItem = pair.items[i];
                int headVerticeIndex = pairItem.keyArray[0];
                int oralVerticeIndex = pairItem.valueArray[0];
                //融合参考点，计算多个牙齿点相对于融合参考点的向量，对头部点位也相对于融合参考点
                Vector3 headVertexCombine = instance1.Transform.MultiplyPoint3x4(head.vertices[headVerticeIndex]);
                Vector3 oralVertexCombine = instance2.Transform.MultiplyPoint3x4(oral.vertices[oralVerticeIndex]);
                combineVertices[headVerticesIndexStart + oralVerticeIndex] = headVertexCombine;
            }

            mesh.vertices = combineVertices;
        }



    }

    public static Mesh CombineMeshListWithVerticesPair(Transform baseTransform, Mesh baseMesh, List<Transform> addTransformList, List<Mesh> addMeshList, List<MeshVerticesPairJson> pairList, List<string> blendShapePrefixList)
    {
        // All four lists must match addMeshList in length; otherwise an error is logged and null
        // is returned. pairList may hold null entries, but no list itself may be null.
        if (addTransformList.Count != addMeshList.Count || pairList.Count != addMeshList.Count || blendShapePrefixList.Count != addMeshList.Count)
        {
            Debug.LogError("List Size Not Same As addMeshList");
            return null;
        }
        
        // These totals size the merged arrays; uv is sized by vertex count, so each source needs
        // one UV per vertex.
        var vertexCount = baseMesh.vertices.Length;
        var triangleCount = baseMesh.triangles.Length;

        foreach (var item in addMeshList)
        {
            vertexCount += item.vertices.Length;
            triangleCount += item.triangles.Length;
        }
        var vertices = new Vector3[vertexCount];
        var uv = new Vector2[vertexCount];
        var triangles = new int[triangleCount];

        // Index 0 of the combined lists is the base mesh, followed by the added meshes in order,
        // which fixes where each mesh's vertices land.
        List<Mesh> finalMeshList = new List<Mesh>();
        finalMeshList.Add(baseMesh);
        finalMeshList.AddRange(addMeshList);

        List<Transform> finalTransformList = new List<Transform>();
        finalTransformList.Add(baseTransform);
        finalTransformList.AddRange(addTransformList);
        
        var verticesCount = 0;
        var trianglesCount = 0;
        var triangleIndexAdd = 0;
        List<UnityEngine.Rendering.SubMeshDescriptor> subMeshList = new List<UnityEngine.Rendering.SubMeshDescriptor>();

        for (int i = 0; i < finalMeshList.Count; i++)
        {
            var item = finalMeshList[i];
            // A null Transform leaves that mesh's vertices in its local coordinates.
            var transform = finalTransformList[i];
            var verticesStart = verticesCount;
            var trianglesStart = trianglesCount;

            var itemVertices = item.vertices;
            var itemUv = item.uv;
            var itemTriangles = item.triangles;
            
            var itemVerticesLength = item.vertices.Length;
            for (int j = 0; j < itemVerticesLength; j++)
            {
                if (transform != null)
                {
                    vertices[verticesCount] = transform.TransformPoint(itemVertices[j]);
                }
                else
                {
                    vertices[verticesCount] = itemVertices[j];
                }

                uv[verticesCount] = itemUv[j];
                verticesCount++;
            }
            var itemTrianglesLength = item.triangles.Length;
            for (int j = 0; j < itemTrianglesLength; j++)
            {
                // triangleIndexAdd is the number of vertices already written, e.g. a 100-vertex
                // base turns the first added mesh's index 0 into 100.
                triangles[trianglesCount] = itemTriangles[j] + triangleIndexAdd;
                trianglesCount++;
            }
            triangleIndexAdd += itemVerticesLength;
            // Each source submesh is rebased into the merged buffers: triangle submeshes by the
            // mesh's first index slot, point submeshes by its first vertex slot, and other
            // topologies get an empty descriptor at 0. Example: a 300-index base followed by a
            // submesh with indexStart 0 and indexCount 60 yields a descriptor starting at 300 with
            // count 60.
            for (int j = 0; j < item.subMeshCount; j++)
            {
                var subMesh = item.GetSubMesh(j);
                var indexSubStart = 0;
                var indexSubEnd = 0;
                if (subMesh.topology == MeshTopology.Triangles)
                {
                    indexSubStart = trianglesStart + subMesh.indexStart;
                    indexSubEnd = trianglesStart + subMesh.indexStart + subMesh.indexCount;
                }
                else if (subMesh.topology == MeshTopology.Points)
                {
                    indexSubStart = verticesStart + subMesh.indexStart;
                    indexSubEnd = verticesStart + subMesh.indexStart + subMesh.indexCount;
                }
                UnityEngine.Rendering.SubMeshDescriptor subMesh1Des = new UnityEngine.Rendering.SubMeshDescriptor(indexSubStart, indexSubEnd - indexSubStart, subMesh.topology);
                subMeshList.Add(subMesh1Des);
            }
        }
        
        //合并其他数据
        var mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
        // Assigning triangles writes the index buffer that the submesh descriptors below point
        // into, so it must come before SetSubMesh.
        mesh.triangles = triangles;
        mesh.subMeshCount = subMeshList.Count;
        for (int i = 0; i < subMeshList.Count; i++)
        {
            mesh.SetSubMesh(i, subMeshList[i]);
        }
        
        var verticeArray = new Vector3[vertexCount];
        // The base mesh drives the shapes: each base shape and frame produces one merged frame,
        // and added-mesh shapes with no base counterpart are dropped. Without base shapes an error
        // is logged and the mesh keeps no blend shapes.
        if (baseMesh.blendShapeCount > 0)
        {
            //合并BlendShape
            var baseBlendShapeVertices = new Vector3[baseMesh.vertexCount];
            var count = baseMesh.blendShapeCount;
            for (int i = 0; i < count; i++)
            {
                var targetShapeName = baseMesh.GetBlendShapeName(i);
                var frameCount = baseMesh.GetBlendShapeFrameCount(i);
                for (int j = 0; j < frameCount; j++)
                {
                    // verticesCount is reused as the write cursor into verticeArray and restarts
                    // for each frame.
                    verticesCount = 0;
                    var weight = baseMesh.GetBlendShapeFrameWeight(i, j);
                    baseMesh.GetBlendShapeFrameVertices(i, j, baseBlendShapeVertices, null, null);
                    var baseBlendShapeVerticesLength = baseBlendShapeVertices.Length;
                    for (int k = 0; k < baseBlendShapeVerticesLength; k++)
                    {
                        if (baseTransform != null)
                        {
                            verticeArray[verticesCount++] = baseTransform.TransformVector(baseBlendShapeVertices[k]);
                        }
                        else
                        {
                            verticeArray[verticesCount++] = baseBlendShapeVertices[k];
                        }
                    }

                    for (int addMeshListIndex = 0; addMeshListIndex < addMeshList.Count; addMeshListIndex++)
                    {
                        var item = addMeshList[addMeshListIndex];
                        var prefix = blendShapePrefixList[addMeshListIndex];
                        var transform = addTransformList[addMeshListIndex];
                        // A fresh zero array per added mesh supplies the zero deltas used when no
                        // matching shape or frame exists.
                        var blendShapeVertices = new Vector3[item.vertexCount];

                        var blendShapeIndex = item.GetBlendShapeIndex(prefix + targetShapeName);
                        var itemFrameCount = int.MaxValue;
                        if (blendShapeIndex >= 0)
                        {
                            itemFrameCount = item.GetBlendShapeFrameCount(blendShapeIndex);
                        }

                        // Example: a base shape with 3 frames and a partner with 1 frame gives the
                        // added mesh real deltas in frame 0 and zeros in frames 1 and 2.
                        if (blendShapeIndex >= 0 && itemFrameCount > j)
                        {
                            item.GetBlendShapeFrameVertices(blendShapeIndex, j, blendShapeVertices, null, null);
                            baseBlendShapeVerticesLength = blendShapeVertices.Length;
                            for (int k = 0; k < baseBlendShapeVerticesLength; k++)
                            {
                                if (transform != null)
                                {
                                    verticeArray[verticesCount++] = transform.TransformVector(blendShapeVertices[k]);
                                }
                                else
                                {
                                    verticeArray[verticesCount++] = blendShapeVertices[k];
                                }
                            }
                        }
                        else
                        {
                            blendShapeVertices.CopyTo(verticeArray, verticesCount);
                            verticesCount += blendShapeVertices.Length;
                        }
                    }
                    // Frame weights come from the base mesh, so partner frames are paired by
                    // position, not by weight.
                    mesh.AddBlendShapeFrame(targetShapeName, weight, verticeArray, null, null);
                }
            }
        }
        else
        {
            Debug.LogError("Blend Shape not Found");
        }


        // Normals are computed here from the positions before snapping.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        // verticesCount now tracks where each added mesh starts in the merged vertex array,
        // beginning right after the base mesh.
        verticesCount = baseMesh.vertexCount;
        for (int addMeshListIndex = 0; addMeshListIndex < addMeshList.Count; addMeshListIndex++)
        {
            var item = addMeshList[addMeshListIndex];
            var transform = addTransformList[addMeshListIndex];
            var pair = pairList[addMeshListIndex];

            if (pair != null)
            {
                for (int i = 0; i < pair.items.Count; i++)
                {
                    var pairItem = pair.items[i];
                    int headVerticeIndex = pairItem.keyArray[0];
                    int otherVerticeIndex = pairItem.valueArray[0];
                    //融合参考点，计算多个牙齿点相对于融合参考点的向量，对头部点位也相对于融合参考点
                    Vector3 headVertexCombine = baseMesh.vertices[headVerticeIndex];
                    // A Transform tests false here when it is null, so a missing Transform keeps
                    // local coordinates, as in the copy loop.
                    if (baseTransform)
                    {
                        headVertexCombine = baseTransform.TransformPoint(headVertexCombine);
                    }
                    Vector3 otherVertexCombine = item.vertices[otherVerticeIndex];
                    if (transform)
                    {
                        otherVertexCombine = transform.TransformPoint(otherVertexCombine);
                    }
                    // This is the same snapping as the two-mesh version: the anchor takes the base
                    // vertex's position and the other listed vertices shift by the anchor's
                    // offset.
                    vertices[verticesCount + otherVerticeIndex] = headVertexCombine;
                    for (int j = 1; j < pairItem.valueArray.Count; j++)
                    {
                        otherVerticeIndex = pairItem.valueArray[j];
                        var oralVertex = item.vertices[otherVerticeIndex];
                        if (transform)
                        {
                            oralVertex = transform.TransformPoint(oralVertex);
                        }

                        vertices[verticesCount + otherVerticeIndex] = oralVertex + (headVertexCombine - otherVertexCombine);
                    }
                }
            }
            // The offset advances even when pair is null, keeping later meshes' indices aligned.
            verticesCount += item.vertexCount;
        }
        mesh.vertices = vertices;

        return mesh;
    }


    /// <summary>
    /// 根据srcMesh的值
    /// </summary>
    /// <param name="srcT">原始BlendShape的Mesh</param>
    /// <param name="dstT">添加BlendShape的Mesh</param>
    public static void CopyBlendShape(Transform srcT, Transform dstT)
    {
        // The source needs a SkinnedMeshRenderer; the destination may carry a SkinnedMeshRenderer,
        // which is preferred when both exist, or a MeshFilter. The same error text is logged
        // whether the source or the destination renderer is missing.
        var srcMesh = srcT.GetComponent<SkinnedMeshRenderer>();
        var dstSkinnedMesh = dstT.GetComponent<SkinnedMeshRenderer>();
        var dstStaticMesh = dstT.GetComponent<MeshFilter>();
        if (srcMesh)
        {
            if (dstSkinnedMesh || dstStaticMesh)
            {
                var srcMeshMesh = srcMesh.sharedMesh;
                Mesh dstMeshMesh = null;
                if (dstSkinnedMesh)
                {
                    dstMeshMesh = dstSkinnedMesh.sharedMesh;
                }
                else if (dstStaticMesh)
                {
                    dstMeshMesh = dstStaticMesh.sharedMesh;
                }

                if (srcMeshMesh != null && dstMeshMesh != null)
                {
                    if (srcMeshMesh.blendShapeCount > 0)
                    {
                        //simulate shape key at world space
                        Debug.Log(string.Format("{0} BlendShapes In Mesh", srcMeshMesh.blendShapeCount));
                        // All existing destination shapes are removed first, so the result holds
                        // only the copied set.
                        dstMeshMesh.ClearBlendShapes();

                        var count = srcMeshMesh.blendShapeCount;
                        for (int i = 0; i < count; i++)
                        {
                            var numFrame = srcMeshMesh.GetBlendShapeFrameCount(i);
                            var targetShapeName = srcMeshMesh.GetBlendShapeName(i);

                            //BlendShape信息
                            Debug.Log(string.Format("BlendShape {0} framecount {1} name {2}",
                                i, numFrame, targetShapeName));

                            // Deltas are sized by the source vertex count, so the destination
                            // needs the same vertex count and order for each delta to land on the
                            // matching vertex. Only frame 0 is copied, at weight 100.
                            var blendShapeVertices = new Vector3[srcMeshMesh.vertices.Length];
                            srcMeshMesh.GetBlendShapeFrameVertices(i, 0, blendShapeVertices, null, null);
                            var blendShapeVerticesLength = blendShapeVertices.Length;
                            for (int j = 0; j < blendShapeVerticesLength; ++j)
                            {
                                // TransformVector bakes srcT's rotation and scale, without its
                                // position, into each delta.
                                blendShapeVertices[j] = srcT.TransformVector(blendShapeVertices[j]);
                            }

                            dstMeshMesh.AddBlendShapeFrame(targetShapeName, 100, blendShapeVertices, null, null);
                        }

                        // Normals come before tangents because tangents are derived from normals
                        // and UVs.
                        dstMeshMesh.RecalculateNormals();
                        dstMeshMesh.RecalculateTangents();
                    }
                    else
                    {
                        Debug.LogError("No BlendShapes In Mesh");
                    }
                }
                else
                {
                    Debug.LogError("No Mesh In SkinnedMesh Renderer");
                }
            }
            else
            {
                Debug.LogError("No SkinnedMesh Renderer");
            }
        }
        else
        {
            Debug.LogError("No SkinnedMesh Renderer");
        }


    }


    /// <summary>
    /// 根据srcMesh的值重现创建新的Mesh
    /// </summary>
    /// <param name="srcMesh">原始SkinnedMeshRenderer</param>
    /// <param name="dstMesh">添加BlendShape的Mesh</param>
    public static void CopyBlendShape(SkinnedMeshRenderer srcMesh, Mesh dstMesh)
    {
        // Copies frame 0 of every shape unchanged, in the source's local space, at weight 100,
        // replacing all of dstMesh's shapes. The same vertex count rule applies as in the
        // Transform overload, and srcMesh and its sharedMesh must not be null.
        if (srcMesh.sharedMesh.blendShapeCount > 0)
        {
            Debug.Log(string.Format("{0} BlendShapes In Mesh", srcMesh.sharedMesh.blendShapeCount));
            dstMesh.ClearBlendShapes();
            for (int i = 0; i < srcMesh.sharedMesh.blendShapeCount; i++)
            {
                var numFrame = srcMesh.sharedMesh.GetBlendShapeFrameCount(i);
                var targetShapeName = srcMesh.sharedMesh.GetBlendShapeName(i);

                //BlendShape信息
                Debug.Log(string.Format("BlendShape {0} framecount {1} name {2}",
                    i, numFrame, targetShapeName));

                var blendShapeVertices = new Vector3[srcMesh.sharedMesh.vertices.Length];
                srcMesh.sharedMesh.GetBlendShapeFrameVertices(i, 0, blendShapeVertices, null, null);
                dstMesh.AddBlendShapeFrame(targetShapeName, 100f, blendShapeVertices, null, null);
            }

            dstMesh.RecalculateNormals();
            dstMesh.RecalculateTangents();
        }
        else
        {
            Debug.LogError("No BlendShapes In Mesh");
        }
    }

}




/// <summary>
/// A value-type bundle passed to SkinnedMeshCombiner; this file sets only Mesh and Transform,
/// leaving the other members at their defaults.
/// </summary>
public struct SkinnedMeshInstance
{
    public Mesh Mesh { get; set; }
    public SkinnedMeshRenderer SMR { get; set; }
    public int SubMeshIndex { get; set; } 
    public Matrix4x4 Transform { get; set; }
    public Material Material { get; set; }
    public Animator Animator { get; set; }
}
