/*
 * Replays recorded ARKit face blend shape data onto a skinned mesh, and builds that mesh from art
 * assets. Awake publishes the component as Instance and builds a map from each ARKit location to a
 * blend shape index on mSkinnedMeshRenderer's mesh, so mSkinnedMeshRenderer must be assigned
 * before Awake runs. StartPlay parses a JSON recording and starts the UpdatePlay coroutine. That
 * coroutine writes each frame's weights through the map and waits out the recorded time gaps.
 * ResetPlay zeroes every mapped weight. Combine builds a mesh from a blend shape source, deform
 * vertices and accessory meshes, then assigns it to mSkinnedMeshRenderer and the base renderer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Linq;
using System;

// 用来播放BS动画
public class BlendShapePlayer : MonoBehaviour
{
    #region 测试需要

    /// <summary>
    /// Set by each Awake, so with several instances the last one to wake is the one held here.
    /// </summary>
    public static BlendShapePlayer Instance;
    void Awake()
    {
        Instance = this;
        FillDict();//填充字典
    }

    #endregion

    #region 将录制的数据回放到 已有的BS模型上

    /// <summary>
    /// Filled once in Awake from the mesh the renderer holds at that moment; a mesh assigned later,
    /// for example by Combine, is not scanned again.
    /// </summary>
    private Dictionary<eARKitBlendShapeLocation, int> mFaceArkitBlendShapeIndexMap;

    // ARKit表情位置 -> 模型上BS的索引，找不到时为-1
    void FillDict()
    {
        mFaceArkitBlendShapeIndexMap = new Dictionary<eARKitBlendShapeLocation, int>();
        Mesh bsMesh = mSkinnedMeshRenderer.sharedMesh;

        // Each key is set with the indexer, so a repeated key overwrites the earlier value instead
        // of throwing. Names are matched exactly, so a mesh that spells a shape differently gets
        // -1 for that entry.
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.BrowDownLeft] = bsMesh.GetBlendShapeIndex("browDown_Left");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.BrowDownRight] = bsMesh.GetBlendShapeIndex("browDown_Right");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.BrowInnerUp] = bsMesh.GetBlendShapeIndex("browInnerUp");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.BrowOuterUpLeft] = bsMesh.GetBlendShapeIndex("browOuterUp_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.BrowOuterUpRight] = bsMesh.GetBlendShapeIndex("browOuterUp_R");

        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.CheekPuff] = bsMesh.GetBlendShapeIndex("cheekPuff");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.CheekSquintLeft] = bsMesh.GetBlendShapeIndex("cheekSquint_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.CheekSquintRight] = bsMesh.GetBlendShapeIndex("cheekSquint_R");

        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeBlinkLeft] = bsMesh.GetBlendShapeIndex("eyeBlinking_Left");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeBlinkRight] = bsMesh.GetBlendShapeIndex("eyeBlinking_Right");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeLookDownLeft] = bsMesh.GetBlendShapeIndex("eyeLookDown_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeLookDownRight] = bsMesh.GetBlendShapeIndex("eyeLookDown_R");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeLookInLeft] = bsMesh.GetBlendShapeIndex("eyeLookIn_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeLookInRight] = bsMesh.GetBlendShapeIndex("eyeLookIn_R");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeLookOutLeft] = bsMesh.GetBlendShapeIndex("eyeLookOut_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeLookOutRight] = bsMesh.GetBlendShapeIndex("eyeLookOut_R");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeLookUpLeft] = bsMesh.GetBlendShapeIndex("eyeLookUp_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeLookUpRight] = bsMesh.GetBlendShapeIndex("eyeLookUp_R");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeSquintLeft] = bsMesh.GetBlendShapeIndex("eyeSquint_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeSquintRight] = bsMesh.GetBlendShapeIndex("eyeSquint_R");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeWideLeft] = bsMesh.GetBlendShapeIndex("eyeWide_Left");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.EyeWideRight] = bsMesh.GetBlendShapeIndex("eyeWide_Right");

        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.JawForward] = bsMesh.GetBlendShapeIndex("jawForward");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.JawLeft] = bsMesh.GetBlendShapeIndex("jawLeft");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.JawOpen] = bsMesh.GetBlendShapeIndex("jawOpen");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.JawRight] = bsMesh.GetBlendShapeIndex("jawRight");

        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthClose] = bsMesh.GetBlendShapeIndex("mouthClosed");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthDimpleLeft] = bsMesh.GetBlendShapeIndex("mouthDimple_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthDimpleRight] = bsMesh.GetBlendShapeIndex("mouthDimple_R");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthFrownLeft] = bsMesh.GetBlendShapeIndex("mouthFrown_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthFrownRight] = bsMesh.GetBlendShapeIndex("mouthFrown_R");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthFunnel] = bsMesh.GetBlendShapeIndex("mouthFunnel");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthLeft] = bsMesh.GetBlendShapeIndex("mouthLeft");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthLowerDownLeft] = bsMesh.GetBlendShapeIndex("mouthLowerDown_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthLowerDownRight] = bsMesh.GetBlendShapeIndex("mouthLowerDown_R");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthPressLeft] = bsMesh.GetBlendShapeIndex("mouthPress_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthPressRight] = bsMesh.GetBlendShapeIndex("mouthPress_R");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthPucker] = bsMesh.GetBlendShapeIndex("mouthPucker");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthRight] = bsMesh.GetBlendShapeIndex("mouthRight");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthRollLower] = bsMesh.GetBlendShapeIndex("mouthRollLower");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthRollUpper] = bsMesh.GetBlendShapeIndex("mouthRollUpper");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthShrugLower] = bsMesh.GetBlendShapeIndex("mouthShrugLower");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthShrugUpper] = bsMesh.GetBlendShapeIndex("mouthShrugUpper");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthSmileLeft] = bsMesh.GetBlendShapeIndex("mouthSmile_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthSmileRight] = bsMesh.GetBlendShapeIndex("mouthSmile_R");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthStretchLeft] = bsMesh.GetBlendShapeIndex("mouthStretch_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthStretchRight] = bsMesh.GetBlendShapeIndex("mouthStretch_R");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthUpperUpLeft] = bsMesh.GetBlendShapeIndex("mouthUpperUp_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.MouthUpperUpRight] = bsMesh.GetBlendShapeIndex("mouthUpperUp_R");

        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.NoseSneerLeft] = bsMesh.GetBlendShapeIndex("noseSneer_L");
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.NoseSneerRight] = bsMesh.GetBlendShapeIndex("noseSneer_R");

        // Enum locations not listed here get no key, so playback drops their weights when
        // TryGetValue fails.
        mFaceArkitBlendShapeIndexMap[eARKitBlendShapeLocation.TongueOut] = bsMesh.GetBlendShapeIndex("tongue_tongueOut");
    }

    /// <summary>
    /// JsonUtility only reads Serializable classes through public or SerializeField fields. This
    /// layout matches BlendShapeRecorder.RecordDataJson, so the JSON that class produces parses
    /// here.
    /// </summary>
    [System.Serializable]
    public class RecordDataJson
    {
        [SerializeField]
        public List<Frame> frames;

        [System.Serializable]
        public class Frame
        {
            /// <summary>
            /// Parallel to weight: entry i of location is an ARKit enum value stored as an int, and
            /// entry i of weight is its weight, so weight needs at least as many entries as
            /// location.
            /// </summary>
            [SerializeField]
            public List<int> location;
            [SerializeField]
            public List<double> weight;

            /// <summary>
            /// Used only as differences between consecutive frames passed to WaitForSeconds, so it
            /// is in seconds and may start at any value.
            /// </summary>
            [SerializeField]
            public float time;
        }
    }

    /// <summary>
    /// Multiplies every recorded weight before it is applied; for example, a weight of 0.4 with
    /// mScale 100 gives 40.
    /// </summary>
    public float mScale = 1f;

    /// <summary>
    /// Reads the whole file synchronously and parses it before playback starts; a missing file
    /// throws from File.ReadAllText before any coroutine starts. Several calls run several
    /// coroutines at once, each writing to the same renderer.
    /// </summary>
    public void StartPlay(string path)
    {
        ModelDataManager.Instance.ShowCombineMesh(true);
        string content = File.ReadAllText(path);
        RecordDataJson data = JsonUtility.FromJson<RecordDataJson>(content);
        StartCoroutine(UpdatePlay(data));
    }

    /// <summary>
    /// With reset true, the same walk through the frames writes 0 for every entry instead of the
    /// scaled weight, keeping the recorded timing.
    /// </summary>
    IEnumerator UpdatePlay(RecordDataJson data, bool reset = false)
    {
        // -1 marks that no frame has been applied yet.
        float lastTime = -1;
        foreach (var frame in data.frames)
        {
            int length = frame.location.Count;
            for (int i = 0; i < length; i++)
            {
                int location = frame.location[i];
                double weight = frame.weight[i];

                // The int is cast to the enum without a range check; a value with no map entry is
                // skipped silently.
                if (mFaceArkitBlendShapeIndexMap.TryGetValue((eARKitBlendShapeLocation)location, out int index))
                {
                    // Skips entries whose blend shape name was not found on the mesh.
                    if (index >= 0)
                    {
                        float value = (reset == true ? 0 : (float)weight * mScale);
                        mSkinnedMeshRenderer.SetBlendShapeWeight(index, value);
                    }
                }

            }

            // Trace with times 2.0, 2.5, 3.2: the first frame sets lastTime to 2.0 and does not
            // yield, so the second frame is applied in the same tick and then waits 0.5 s. The
            // third frame is applied and then waits 0.7 s. Each frame's wait equals its gap from
            // the previous frame and comes after it is applied.
            if (lastTime == -1)
            {
                lastTime = frame.time;
            }
            else
            {
                yield return new WaitForSeconds(frame.time - lastTime);
                lastTime = frame.time;
            }
        }
    }

    /// <summary>
    /// Zeroes every blend shape that FillDict found. It does not stop a coroutine started by
    /// StartPlay, which keeps writing later frames.
    /// </summary>
    public void ResetPlay()
    {
        ModelDataManager.Instance.ShowCombineMesh(false);
        foreach (var mp in mFaceArkitBlendShapeIndexMap)
        {
            if (mp.Value >= 0)
                mSkinnedMeshRenderer.SetBlendShapeWeight(mp.Value, 0);
        }
    }
    #endregion

    #region 构建已有的BS模型

    public Transform m_SrcBlendShapeTransform;//基础BS模型，用来设置角色<部件>形变
    public Transform m_SrcDeformTransform;//不带表情，模型形变、姿态、基本顶点布局来源
    public Mesh m_SrcDeformMesh;//不带表情，原始Mesh,优先级比 m_SrcDeformTransform高
    //m_SrcBlendShapeTransform和m_SrcDeformTransform，m_SrcDeformMesh一般是来自同一个美术资源，
    //在建立美术资源的时候，r_SrcDeformTransform设置位置、姿态，m_SrcDeformMesh到处为Mesh资源,
    //然后几个资源分成2份，一份是m_SrcBlendShapeTransform,另外一份是 r_SrcDeformTransform和m_SrcDeformMesh
    public Transform m_CombineBaseTransform;//生成模型时，基础模型，比如脸模型
    /// <summary>
    /// Index i of this list, m_CombinePairList and m_CombineBlendShapePrefixList describe the same
    /// accessory; Combine only reads them when all three have the same count.
    /// </summary>
    public List<Transform> m_CombineTransformList;//保存组合资源的列表，比如头套、眉毛、眼睛、睫毛、胡须、隐形眼镜一般由一个美术资源中提取出来
    public List<TextAsset> m_CombinePairList;//对应的组合资源的对称点数据列表，对应Assets/StreamingAssets/Mesh/Combined下a2和a2.mod
    public List<string> m_CombineBlendShapePrefixList;// 蒙皮后的权重前缀，用于为权重设置标签，同名网格的原始权重标签

    public SkinnedMeshRenderer mSkinnedMeshRenderer;// 最后合成的模型
    public List<Material> m_MaterialList;//最后合成模型所要设置的材质，有很多配饰的模型可能有多种材质

    /// <summary>
    /// The order of steps matters: the clone must carry the deform vertices before it goes onto the
    /// base renderer, and the per-accessory lists must be built before BlendShapeUtility merges
    /// them. Returns the merged mesh, which is also placed on mSkinnedMeshRenderer when that field
    /// is set.
    /// </summary>
    public Mesh Combine()
    {
        // 在生成蒙皮模型时，形状和大小可能会发生变化，姿态和位置不会
        var mesh = Mesh.Instantiate<Mesh>(m_SrcBlendShapeTransform.GetComponent<SkinnedMeshRenderer>().sharedMesh);
        //先保证模型大小一致，导出顶点变化量
        if (m_SrcDeformTransform != null)
        {
            // Needs a MeshFilter on the deform transform; only the clone's vertex positions are
            // replaced from it.
            var srcMeshFilter = m_SrcDeformTransform.GetComponent<MeshFilter>();
            mesh.vertices = srcMeshFilter.sharedMesh.vertices;
        }
        // Checked second, so when both sources are set the mesh asset's vertices are the ones
        // kept.
        if(m_SrcDeformMesh != null)
        {
            mesh.vertices = m_SrcDeformMesh.vertices;
        }
        SkinnedMeshRenderer targetMesh = m_CombineBaseTransform.gameObject.GetComponent<SkinnedMeshRenderer>();
        targetMesh.sharedMesh = mesh;
        // This is the same object as mesh, now referenced by the base renderer.
        Mesh m_CombinedMesh = targetMesh.sharedMesh;

        List<Mesh> combinedMeshList = new List<Mesh>();
        List<MeshVerticesPairSelectorTools.MeshVerticesPairJson> combinedPairJsonList = new List<MeshVerticesPairSelectorTools.MeshVerticesPairJson>();
        // If the counts differ, both lists stay empty but are still passed on together with the
        // original transform and prefix lists.
        if (m_CombineTransformList.Count == m_CombinePairList.Count && m_CombineTransformList.Count == m_CombineBlendShapePrefixList.Count)
        {
            for (int i = 0; i < m_CombineTransformList.Count; i++)
            {
                Transform mTransform = m_CombineTransformList[i];
                TextAsset mTextAsset = m_CombinePairList[i];
                string blendShapePrefix = m_CombineBlendShapePrefixList[i];
                if (mTextAsset != null)
                {
                    combinedPairJsonList.Add(JsonUtility.FromJson<MeshVerticesPairSelectorTools.MeshVerticesPairJson>(mTextAsset.text));
                }
                else
                {
                    // Null keeps each position aligned with the other per-accessory lists.
                    combinedPairJsonList.Add(null);
                }
                if (mTransform != null)
                {
                    //物体类型有：MeshFilter、SkinnedMeshRenderer、MeshRenderer，美术资源根据需要选择类型
                    var combinedSkinnedMeshRenderer = mTransform.gameObject.GetComponent<SkinnedMeshRenderer>();
                    // A non-null transform must carry a SkinnedMeshRenderer; otherwise
                    // GetComponent returns null and reading sharedMesh throws.
                    combinedMeshList.Add(combinedSkinnedMeshRenderer.sharedMesh);
                }
                else
                {
                    combinedMeshList.Add(null);
                }
            }
        }


        Mesh combinedMesh = BlendShapeUtility.CombineMeshListWithVerticesPair(m_CombineBaseTransform, m_CombinedMesh, m_CombineTransformList, combinedMeshList, combinedPairJsonList, m_CombineBlendShapePrefixList);

        // Uses Unity's object check, so a missing or destroyed renderer skips this assignment.
        if(mSkinnedMeshRenderer) {
            mSkinnedMeshRenderer.sharedMesh = combinedMesh;
            // Copied into a new array in the order of m_MaterialList.
            Material[] materials = m_MaterialList.ToArray();
            mSkinnedMeshRenderer.sharedMaterials = materials;
        }

        // Gives the base renderer the deform source's material, which needs a MeshRenderer on that
        // transform.
        if (m_SrcDeformTransform != null)
        {
            var srcMeshRenderer = m_SrcDeformTransform.GetComponent<MeshRenderer>();
            targetMesh.sharedMaterial = srcMeshRenderer.sharedMaterial;
        }

        return combinedMesh;
    }

    #endregion
}
