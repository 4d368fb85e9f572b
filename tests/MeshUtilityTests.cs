// BlendShapeUtility's mesh joins and BlendShapePlayer, on meshes built here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static MeshVerticesPairSelectorTools;

// Scene building for the 3D tests: objects made under an inactive root and activated like a scene load.
static class Build3D
{
    /// <summary>
    /// The root starts inactive so children can be built and wired before a single SetActive(true)
    /// starts them together.
    /// </summary>
    public static GameObject Root()
    {
        var root = new GameObject("Root");
        root.SetActive(false);
        return root;
    }

    /// <summary>
    /// With worldPositionStays false the child keeps an identity local transform under the parent;
    /// then each listed component type is added.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Quad corners run (0,0), (0,1), (1,1), (1,0) at z = 0, while Tri lies at z = 1, so triangle
    /// vertices never coincide with quad vertices.
    /// </summary>
    public static readonly Vector3[] Quad = { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0) };
    public static readonly Vector3[] Tri = { new Vector3(0, 0, 1), new Vector3(0, 1, 1), new Vector3(1, 0, 1) };

    // uv = (x, y) of each vertex; each shape moves every vertex by the same delta, weight 100.
    public static Mesh Mesh(Vector3[] v, params (string name, Vector3 delta)[] shapes)
    {
        var m = new Mesh { vertices = v, uv = v.Select(p => new Vector2(p.x, p.y)).ToArray() };
        // Four vertices get triangles 0-1-2 and 0-2-3; any other count gets the single triangle
        // 0-1-2.
        m.triangles = v.Length == 4 ? new[] { 0, 1, 2, 0, 2, 3 } : new[] { 0, 1, 2 };
        // Each shape is one frame at weight 100, with the same delta for every vertex and no
        // normal or tangent deltas.
        foreach (var s in shapes) m.AddBlendShapeFrame(s.name, 100f, Enumerable.Repeat(s.delta, v.Length).ToArray(), null, null);
        return m;
    }

    public static Vector3[] Deltas(Mesh m, string name)
    {
        var d = new Vector3[m.vertexCount];
        // Reads frame 0 of the named shape into one delta per vertex.
        m.GetBlendShapeFrameVertices(m.GetBlendShapeIndex(name), 0, d, null, null);
        return d;
    }

    public static Vector3[] Of(int n, Vector3 v) { return Enumerable.Repeat(v, n).ToArray(); }

    public static void Same(Vector3[] expected, Vector3[] actual)
    {
        Assert.Equal(expected.Length, actual.Length);
        // Vector3 == compares within Unity's small tolerance; the message names the index that
        // differs.
        for (int i = 0; i < expected.Length; i++) Assert.True(expected[i] == actual[i], i + ": " + expected[i] + " != " + actual[i]);
    }
}

public class MeshUtilityTests
{
    /// <summary>
    /// Wraps the items in the {"items":[...]} form; in these tests the first valueArray vertex of
    /// the added mesh is snapped onto the keyArray vertex of the base.
    /// </summary>
    static MeshVerticesPairJson Pair(string items) { return JsonUtility.FromJson<MeshVerticesPairJson>("{\"items\":[" + items + "]}"); }

    static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

    static void SubMeshes(Mesh m, params (int start, int count, MeshTopology topology)[] expected)
    {
        // Compares start, count and topology for every submesh, in order.
        Assert.Equal(expected, Enumerable.Range(0, m.subMeshCount).Select(i => (m.GetSubMesh(i).indexStart, m.GetSubMesh(i).indexCount, m.GetSubMesh(i).topology)));
    }

    [Fact]
    public void CombineMeshWithVerticesPairJoinsBlocksShapesAndWelds()
    {
        TestScene.New();
        var headT = new GameObject("Head").transform;
        headT.localScale = V(2, 2, 2);
        var oralT = new GameObject("Oral").transform;
        oralT.localPosition = V(5, 0, 0);
        oralT.localScale = V(3, 3, 3);
        var head = Build3D.Mesh(Build3D.Quad, ("jawOpen", V(1, 0, 0)), ("blink", V(0, 0, 1)));
        // The oral mesh has no "o_blink": the equal shape counts only gate the shapes.
        var oral = Build3D.Mesh(Build3D.Tri, ("o_jawOpen", V(0, 1, 0)), ("o_smile", V(0, 0, 1)));

        // The "o_" prefix ties oral shapes to head shapes by name: o_jawOpen joins jawOpen.
        var mesh = BlendShapeUtility.CombineMeshWithVerticesPair(headT, head, oralT, oral, Pair("{\"keyArray\":[2],\"valueArray\":[0,1]}"), "o_");

        // Positions go through each transform, like the deltas: oral anchor 0 (world (5,0,3)) snaps onto
        // head vertex 2 (world (2,2,0)); oral 1 (5,3,3) moves by the same offset (-3,2,-3).
        Build3D.Same(new[] { V(0, 0, 0), V(0, 2, 0), V(2, 2, 0), V(2, 0, 0), V(2, 2, 0), V(2, 5, 0), V(8, 0, 3) }, mesh.vertices);
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 4, 5, 6 }, mesh.triangles);
        Assert.Equal(head.uv.Concat(oral.uv), mesh.uv);
        // The oral triangles form a second submesh that starts after the head's six indices.
        SubMeshes(mesh, (0, 6, MeshTopology.Triangles), (6, 3, MeshTopology.Triangles));
        // Only the head's two shapes remain; o_smile has no head shape and adds none.
        Assert.Equal(2, mesh.blendShapeCount);
        Assert.Equal(100f, mesh.GetBlendShapeFrameWeight(0, 0));
        // Deltas through each transform without translation.
        Build3D.Same(Build3D.Of(4, V(2, 0, 0)).Concat(Build3D.Of(3, V(0, 3, 0))).ToArray(), Build3D.Deltas(mesh, "jawOpen"));
        // A head shape whose oral shape is missing leaves the oral vertices still, after any other shape.
        Build3D.Same(Build3D.Of(4, V(0, 0, 2)).Concat(Build3D.Of(3, Vector3.zero)).ToArray(), Build3D.Deltas(mesh, "blink"));
    }

    [Fact]
    public void CombineMeshListShiftsSubMeshesKeepsBaseShapesAndWeldsInWorldSpace()
    {
        TestScene.New();
        var baseMesh = Build3D.Mesh(Build3D.Quad, ("jawOpen", V(1, 0, 0)), ("blink", V(0, 1, 0)));
        var part = Build3D.Mesh(Build3D.Tri, ("p_jawOpen", V(0, 0, 1)));
        // A second submesh of points over the part's three vertices checks how point submeshes are
        // shifted.
        part.subMeshCount = 2;
        part.SetSubMesh(1, new UnityEngine.Rendering.SubMeshDescriptor(0, 3, MeshTopology.Points));
        var partT = new GameObject("Part").transform;
        // The part sits at x = 10; the base transform is null, so the weld is worked out in world
        // space.
        partT.position = V(10, 0, 0);
        var pairs = new List<MeshVerticesPairJson> { Pair("{\"keyArray\":[1],\"valueArray\":[2,0]}") };

        var mesh = BlendShapeUtility.CombineMeshListWithVerticesPair(null, baseMesh, new List<Transform> { partT }, new List<Mesh> { part }, pairs, new List<string> { "p_" });

        // Part anchor 2 (world (11,0,1)) goes to base vertex 1 (0,1,0); part vertex 0 follows by (-11,1,-1).
        Build3D.Same(new[] { V(0, 0, 0), V(0, 1, 0), V(1, 1, 0), V(1, 0, 0), V(-1, 1, 0), V(10, 1, 1), V(0, 1, 0) }, mesh.vertices);
        // The part's triangle indices 0-1-2 are shifted by the base's 4 vertices to 4-5-6.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 4, 5, 6 }, mesh.triangles);
        // Triangle submeshes shift by the indices before them, point submeshes by the vertices.
        SubMeshes(mesh, (0, 6, MeshTopology.Triangles), (6, 3, MeshTopology.Triangles), (4, 3, MeshTopology.Points));
        // Only the base's shape names remain; the part's p_jawOpen feeds its deltas into jawOpen.
        Assert.Equal(new[] { "jawOpen", "blink" }, Enumerable.Range(0, mesh.blendShapeCount).Select(mesh.GetBlendShapeName));
        Build3D.Same(Build3D.Of(4, V(1, 0, 0)).Concat(Build3D.Of(3, V(0, 0, 1))).ToArray(), Build3D.Deltas(mesh, "jawOpen"));
        Build3D.Same(Build3D.Of(4, V(0, 1, 0)).Concat(Build3D.Of(3, Vector3.zero)).ToArray(), Build3D.Deltas(mesh, "blink"));

        // One part mesh but no pair entries, so the list sizes differ; the call returns null and
        // logs an error.
        Assert.Null(BlendShapeUtility.CombineMeshListWithVerticesPair(null, baseMesh, new List<Transform> { partT }, new List<Mesh> { part }, new List<MeshVerticesPairJson>(), new List<string> { "p_" }));
        Assert.Contains("Error: List Size Not Same As addMeshList", TestScene.Logs);
    }

    [Fact]
    public void BuildinAndSkinnedCombinesMoveOnlyTheAnchorAfterTheHeadVertices()
    {
        TestScene.New();
        var headT = new GameObject("Head").transform;
        headT.position = V(0, 0, 5);
        headT.localScale = V(2, 2, 2);
        var oralT = new GameObject("Oral").transform;
        oralT.position = V(1, 0, 0);
        var head = Build3D.Mesh(Build3D.Quad, ("jawOpen", V(1, 0, 0)));
        var oral = Build3D.Mesh(Build3D.Tri, ("jawOpen", V(0, 1, 0)));
        var pair = Pair("{\"keyArray\":[2],\"valueArray\":[0,1]}");
        // Traced: the head is scaled by 2 and moved to z = 5; oral anchor 0 at (0,0,1) + (1,0,0)
        // moves to head vertex 2 at (2,2,5), while oral vertices 1 and 2 stay at (1,1,1) and
        // (2,0,1).
        var expected = new[] { V(0, 0, 5), V(0, 2, 5), V(2, 2, 5), V(2, 0, 5), V(2, 2, 5), V(1, 1, 1), V(2, 0, 1) };
        // Deltas go through the same transforms as the positions, without translation.
        var deltas = Build3D.Of(4, V(2, 0, 0)).Concat(Build3D.Of(3, V(0, 1, 0))).ToArray();

        var buildin = BlendShapeUtility.CombineMeshBuildinWithVerticesPair(headT, head, oralT, oral, pair);
        Build3D.Same(expected, buildin.vertices);
        Build3D.Same(deltas, Build3D.Deltas(buildin, "jawOpen"));
        // A null oral transform keeps the oral mesh in its own space, welding included.
        var local = new[] { V(0, 0, 5), V(0, 2, 5), V(2, 2, 5), V(2, 0, 5), V(2, 2, 5), V(0, 1, 1), V(1, 0, 1) };
        // With a null oral transform the anchor still lands on (2,2,5), and the other two stay at
        // their local (0,1,1) and (1,0,1).
        Build3D.Same(local, BlendShapeUtility.CombineMeshBuildinWithVerticesPair(headT, head, null, oral, pair).vertices);

        var smr = new GameObject("Combined").AddComponent<SkinnedMeshRenderer>();
        var target = new Mesh();
        smr.sharedMesh = target;
        // The skinned variant writes into the renderer's existing mesh instead of assigning a new
        // one.
        BlendShapeUtility.CombineSkinnedMeshWithVerticesPair(headT, head, oralT, oral, pair, smr);
        Assert.Same(target, smr.sharedMesh);
        Build3D.Same(expected, target.vertices);
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 4, 5, 6 }, target.triangles);
        SubMeshes(target, (0, 6, MeshTopology.Triangles), (6, 3, MeshTopology.Triangles));
        Build3D.Same(deltas, Build3D.Deltas(target, "jawOpen"));
        // A second call fills the same target mesh again, this time with the oral mesh in its own
        // space.
        BlendShapeUtility.CombineSkinnedMeshWithVerticesPair(headT, head, null, oral, pair, smr);
        Build3D.Same(local, target.vertices);
    }

    [Fact]
    public void FitAndCopyBlendShapeCarryTheSourceDeltas()
    {
        TestScene.New();
        var src = Build3D.Mesh(Build3D.Quad, ("smile", V(1, 0, -1)));
        // The same quad lying in the xz plane: normal +y instead of -z, so deltas turn with it.
        var dst = Build3D.Mesh(new[] { V(0, 0, 0), V(0, 0, 1), V(1, 0, 1), V(1, 0, 0) }, ("old", V(0, 0, 1)));
        // After fitting, dst holds src's shapes and its own "old" shape is gone.
        BlendShapeUtility.FitBlendshape(src, dst);
        Assert.Equal(-1, dst.GetBlendShapeIndex("old"));
        Build3D.Same(Build3D.Of(4, V(1, 1, 0)), Build3D.Deltas(dst, "smile"));

        var root = Build3D.Root();
        var srcGo = Build3D.Child(root, "Src", typeof(SkinnedMeshRenderer));
        srcGo.transform.localScale = V(2, 2, 2);
        srcGo.GetComponent<SkinnedMeshRenderer>().sharedMesh = src;
        var dstGo = Build3D.Child(root, "Dst", typeof(MeshFilter));
        var dstMesh = Build3D.Mesh(Build3D.Quad);
        dstGo.GetComponent<MeshFilter>().sharedMesh = dstMesh;
        root.SetActive(true);

        // The transform overload is expected to scale the source delta (1,0,-1) by the source
        // object's scale of 2, giving (2,0,-2).
        BlendShapeUtility.CopyBlendShape(srcGo.transform, dstGo.transform);
        Build3D.Same(Build3D.Of(4, V(2, 0, -2)), Build3D.Deltas(dstMesh, "smile"));
        // The renderer-to-mesh overload gives the raw delta and replaces the same-named shape, so
        // the count stays at 1.
        BlendShapeUtility.CopyBlendShape(srcGo.GetComponent<SkinnedMeshRenderer>(), dstMesh);
        Assert.Equal(1, dstMesh.blendShapeCount);
        Build3D.Same(Build3D.Of(4, V(1, 0, -1)), Build3D.Deltas(dstMesh, "smile"));

        // The root has no SkinnedMeshRenderer, so the copy logs an error.
        BlendShapeUtility.CopyBlendShape(srcGo.transform, root.transform);
        Assert.Contains("Error: No SkinnedMesh Renderer", TestScene.Logs);
    }

    [Fact]
    public void BlendShapePlayerCombinesThenPlaysARecordingOnItsTimingAndResets()
    {
        TestScene.New();
        var bsMesh = Build3D.Mesh(Build3D.Quad, ("jawOpen", V(0, 0, 1)), ("eyeBlinking_Left", V(0, 1, 0)));
        var deformMesh = Build3D.Mesh(Build3D.Quad.Select(v => v * 2f).ToArray());
        var root = Build3D.Root();
        var model = Build3D.Child(root, "Model").AddComponent<ModelDataManager>();
        model.mLowGeometryTemplate = Build3D.Child(root, "Low");
        model.mCombineMeshObject = Build3D.Child(root, "Combined");
        // The combined object starts hidden; play shows it and hides the low geometry, and reset
        // reverses both.
        model.mCombineMeshObject.SetActive(false);
        Build3D.Child(root, "BS", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>().sharedMesh = bsMesh;
        var baseGo = Build3D.Child(root, "Base", typeof(SkinnedMeshRenderer));
        var partGo = Build3D.Child(root, "Part", typeof(SkinnedMeshRenderer));
        partGo.transform.localPosition = V(0, 0, 2);
        partGo.GetComponent<SkinnedMeshRenderer>().sharedMesh = Build3D.Mesh(Build3D.Tri, ("p_jawOpen", V(1, 0, 0)));
        var playerGo = Build3D.Child(root, "Player", typeof(SkinnedMeshRenderer));
        var smr = playerGo.GetComponent<SkinnedMeshRenderer>();
        smr.sharedMesh = bsMesh;
        var player = playerGo.AddComponent<BlendShapePlayer>();
        player.m_SrcBlendShapeTransform = root.transform.Find("BS");
        player.m_SrcDeformMesh = deformMesh;
        player.m_CombineBaseTransform = baseGo.transform;
        player.m_CombineTransformList = new List<Transform> { partGo.transform };
        // The pair snaps part vertex 0 onto deform vertex 3.
        player.m_CombinePairList = new List<TextAsset> { new TextAsset("{\"items\":[{\"keyArray\":[3],\"valueArray\":[0]}]}") };
        player.m_CombineBlendShapePrefixList = new List<string> { "p_" };
        player.mSkinnedMeshRenderer = smr;
        var mat = new Material((Shader)null);
        player.m_MaterialList = new List<Material> { mat };
        // A scale of 100 turns recorded weights from 0 to 1 into blend shape weights from 0 to
        // 100.
        player.mScale = 100f;
        root.SetActive(true);

        // The deform mesh gives the base positions and bsMesh is left unchanged; the result goes
        // onto the player's renderer together with the material list.
        var combined = player.Combine();
        Assert.Same(combined, smr.sharedMesh);
        Assert.Equal(new[] { mat }, smr.sharedMaterials);
        Build3D.Same(Build3D.Quad, bsMesh.vertices);
        Build3D.Same(deformMesh.vertices, baseGo.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertices);
        // Part anchor 0 lands on deform vertex 3 (2,0,0); the rest keeps its place at z + 2.
        Build3D.Same(deformMesh.vertices.Concat(new[] { V(2, 0, 0), V(0, 1, 3), V(1, 0, 3) }).ToArray(), combined.vertices);
        Build3D.Same(Build3D.Of(4, V(0, 0, 1)).Concat(Build3D.Of(3, V(1, 0, 0))).ToArray(), Build3D.Deltas(combined, "jawOpen"));

        // JawOpen 24 and EyeBlinkLeft 8 are on the mesh; TongueOut 51 has no shape and 99 no entry.
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "{\"frames\":[{\"location\":[24,8],\"weight\":[0.2,0.1],\"time\":2.0}," +
            "{\"location\":[24,51,99],\"weight\":[0.5,1.0,1.0],\"time\":2.5},{\"location\":[24,8],\"weight\":[0.9,0.7],\"time\":3.0}]}");
        int jaw = combined.GetBlendShapeIndex("jawOpen"), blink = combined.GetBlendShapeIndex("eyeBlinking_Left");
        player.StartPlay(path);
        Assert.True(model.mCombineMeshObject.activeSelf && !model.mLowGeometryTemplate.activeSelf);
        // On start, jaw is 50 from the second frame's 0.5 * 100, while blink keeps 10 from the
        // first frame because the second frame has no blink entry.
        Assert.Equal((50f, 10f), (smr.GetBlendShapeWeight(jaw), smr.GetBlendShapeWeight(blink)));
        EngineLoop.Run(0.45f);
        Assert.Equal(50f, smr.GetBlendShapeWeight(jaw));
        EngineLoop.Run(0.1f);
        // The third frame's 0.9 and 0.7 arrive between 0.45 s and 0.55 s later, matching the 0.5 s
        // gap from time 2.5 to 3.0.
        Assert.Equal((90f, 70f), (smr.GetBlendShapeWeight(jaw), smr.GetBlendShapeWeight(blink)));
        // Index 51, which has no shape, and index 99, which has no entry, must not log an error or
        // exception.
        Assert.DoesNotContain(TestScene.Logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));

        // Reset sets both weights back to 0.
        player.ResetPlay();
        Assert.Equal((0f, 0f), (smr.GetBlendShapeWeight(jaw), smr.GetBlendShapeWeight(blink)));
        Assert.True(!model.mCombineMeshObject.activeSelf && model.mLowGeometryTemplate.activeSelf);
        File.Delete(path);
    }
}
