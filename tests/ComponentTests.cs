// The 3D and editing components from their own start (public calls and Unity messages),
// in small scenes built under an inactive root and activated like a scene load.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// Adds a child through Build3D.Child with a component of type T and returns that component, so
    /// it starts with the rest of the scene when the root is activated.
    /// </summary>
    static T Add<T>(GameObject parent, string name) where T : Component { return Build3D.Child(parent, name, typeof(T)).GetComponent<T>(); }

    /// <summary>
    /// Only the screen position is set on this pointer event; the tests pass it to drag and pointer
    /// handlers, and those handlers read the coordinates from it.
    /// </summary>
    static PointerEventData At(float x, float y) { return new PointerEventData(null) { position = new Vector2(x, y) }; }

    /// <summary>
    /// The default minimum of 0 suits sliders that run from 0 to 1; the joystick test passes -1 so
    /// that drags can push values below zero.
    /// </summary>
    static Slider NewSlider(GameObject parent, string name, float min = 0f)
    {
        var s = Add<Slider>(parent, name);
        s.minValue = min;
        return s;
    }

    /// <summary>
    /// Compares within 0.001 where easing or trigonometry makes exact equality fragile; on failure
    /// the message shows both values.
    /// </summary>
    static void Near(float expected, float actual) { Assert.True(Mathf.Abs(expected - actual) < 1e-3f, expected + " != " + actual); }

    [Fact]
    public void RecorderPostsItsRecordingAsJsonToTheTypedAddress()
    {
        TestScene.New();
        // Binding to port 0 lets the OS choose a free port; the listener is stopped at once so the
        // HttpListener can claim the same number.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var http = new HttpListener();
        // The prefix ends in "/rec/" to match the "/rec" path typed into the recorder's input
        // field below.
        http.Prefixes.Add("http://127.0.0.1:" + port + "/rec/");
        http.Start();
        string body = null, type = null;
        // Runs on a pool thread when the single request arrives: it stores the body and content
        // type for the asserts and replies "saved", which the recorder is expected to log as "Log:
        // saved".
        http.GetContextAsync().ContinueWith(t =>
        {
            var c = t.Result;
            body = new StreamReader(c.Request.InputStream).ReadToEnd();
            type = c.Request.ContentType;
            c.Response.OutputStream.Write(Encoding.UTF8.GetBytes("saved"));
            c.Response.Close();
        });
        var root = Build3D.Root();
        var rec = Build3D.Child(root, "Recorder").AddComponent<BlendShapeRecorder>();
        rec.ip = Add<InputField>(root, "Ip");
        rec.startBtn = Add<Button>(root, "Start");
        rec.stopBtn = Add<Button>(root, "Stop");
        root.SetActive(true);
        // One frame lets the recorder start before the address is typed and the buttons are
        // clicked.
        EngineLoop.RunFrame();

        rec.ip.text = "127.0.0.1:" + port + "/rec";
        // Start and stop are clicked in the same frame, so no frames are captured and the posted
        // body is the empty frames array.
        rec.startBtn.onClick.Invoke();
        rec.stopBtn.onClick.Invoke();
        // Runs until idle so the post and its reply finish before the listener stops and the
        // captured values are checked.
        EngineLoop.RunUntilIdle();
        http.Stop();
        Assert.Equal("{\"frames\":[]}", body);
        Assert.Equal("application/json", type);
        Assert.Contains("Log: saved", TestScene.Logs);
    }

    [Fact]
    public void BlendRoleMixesEachVertexByItsStrongestPartMask()
    {
        TestScene.New();
        var face = new Texture2D(2, 2);
        var brow = new Texture2D(2, 2);
        // Vertex 0 has uv (0,0) and reads this red pixel, so its face mask is 1.
        face.SetPixel(0, 0, Color.red);
        // Vertex 1 has uv (0.5,0), which on a 2x2 texture reads pixel (1,0): the face mask is 0.2
        // there and the eyebrow mask is 0.6.
        face.SetPixel(1, 0, new Color(0.2f, 0, 0));
        brow.SetPixel(1, 0, new Color(0.6f, 0, 0));
        var root = Build3D.Root();
        var blend = Build3D.Child(root, "Blend").AddComponent<BlendFaceModel>();
        blend.mPartMaskTextures = new[] { face, brow };
        root.SetActive(true);

        var user = new RoleJson { vertices = Build3D.Of(3, Vector3.zero), uv = new[] { new Vector2(0, 0), new Vector2(0.5f, 0), new Vector2(0, 0.5f) } };
        var target = new RoleJson { vertices = Build3D.Of(3, new Vector3(10, 0, 0)) };
        // ret is given a three-element array so BlendRole has somewhere to write; it is passed by
        // ref.
        var ret = new RoleJson { vertices = new Vector3[3] };
        var values = new Dictionary<BlendFaceModel.EBlendPartMask, float>
        {
            { BlendFaceModel.EBlendPartMask.Face, 0.5f }, { BlendFaceModel.EBlendPartMask.Eyebrow, 1f }, { BlendFaceModel.EBlendPartMask.None, 1f }
        };
        // Traced: vertex 0 becomes 0 + (10 - 0) * 1 * 0.5 = 5 from the face weight of 0.5; vertex
        // 1 takes the eyebrow mask of 0.6 at weight 1, which gives 6.
        BlendFaceModel.Instance.BlendRole(target, user, ref ret, values);
        // Face mask 1 at half strength; eyebrow 0.6 beats face 0.2; no mask keeps the user vertex.
        Build3D.Same(new[] { new Vector3(5, 0, 0), new Vector3(6, 0, 0), Vector3.zero }, ret.vertices);
    }

    [Fact]
    public void SkinnedQuadCheckLogScaleLoopAndDeformBone()
    {
        TestScene.New();
        var root = Build3D.Root();
        // The quad sits at x = 5, so the skinning check below compares against transformed
        // positions rather than the raw vertices.
        var quad = Build3D.Child(root, "Quad", typeof(SkinnedMeshRenderer), typeof(BoneOperation));
        quad.transform.localPosition = new Vector3(5, 0, 0);
        var mat = new Material((Shader)null);
        quad.GetComponent<BoneOperation>().mMat = mat;
        var check = Build3D.Child(root, "Check").AddComponent<CheckSkinMesh>();
        var exp = Build3D.Child(root, "Experiment");
        var child = Build3D.Child(exp, "Child");
        child.transform.localPosition = new Vector3(1, 2, 3);
        child.transform.localScale = new Vector3(2, 3, 4);
        exp.AddComponent<MatrixExperiment>();
        var head = Build3D.Child(root, "Head");
        head.transform.localPosition = new Vector3(0, 1, 0);
        head.transform.localScale = new Vector3(2, 2, 2);
        var bone = Build3D.Child(root, "Bone");
        bone.transform.localPosition = new Vector3(1, 1, 0);
        var deform = bone.AddComponent<DeformCommonBone>();
        deform.mHead = head.transform;
        var ui = Build3D.Child(root, "DeformUI").AddComponent<DeformUI>();
        ui.m_Bones.Add(deform);
        var sx = NewSlider(root, "nose_x");
        var sy = NewSlider(root, "nose_y");

        // Rebinding runs before activation; afterwards the renderer is expected to hold a mesh
        // with one bone per vertex, its bindposes, and mMat as the shared material.
        quad.GetComponent<BoneOperation>().BoneRebind();
        var smr = quad.GetComponent<SkinnedMeshRenderer>();
        Mesh m = smr.sharedMesh;
        // CheckSkinMesh gets a plain quad mesh and the rebound mesh; the first three logs are
        // expected to be zero, (-1,-1,0) and the first bindpose.
        check.mMeshes = new[] { Build3D.Mesh(Build3D.Quad), m };
        root.SetActive(true);
        EngineLoop.RunFrame();

        // Each vertex follows its own bone; bindposes keep the quad where the object puts it.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, m.triangles);
        Assert.Same(mat, smr.sharedMaterial);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal((i, 1f), (m.boneWeights[i].boneIndex0, m.boneWeights[i].weight0));
            // For each vertex, the bone's matrix times its bindpose times the vertex must land
            // where the quad's own transform puts that vertex.
            Assert.True(smr.bones[i].localToWorldMatrix.MultiplyPoint3x4(m.bindposes[i].MultiplyPoint3x4(m.vertices[i])) == quad.transform.TransformPoint(m.vertices[i]));
        }
        Assert.Equal(new[] { "Log: " + Vector3.zero, "Log: " + new Vector3(-1, -1, 0), "Log: " + m.bindposes[0] }, TestScene.Logs.Take(3));

        // The scale loop keeps the child's lossy y near 1; the next frame resets to scale 1.
        Near(1f, child.transform.lossyScale.y);
        EngineLoop.RunFrame();
        // After the reset frame the experiment root is back at scale one, the child's y scale is 1
        // and its position is unchanged.
        Assert.True(exp.transform.localScale == Vector3.one && child.transform.localScale == new Vector3(2, 1, 4) && child.transform.localPosition == new Vector3(1, 2, 3));

        // Head-space default (0.5,0,0) plus the slider offsets, placed through the head (scale 2).
        sx.value = 0.25f;
        ui.OnItemEndDrag(sx);
        Assert.True(bone.transform.position == new Vector3(1.5f, 1, 0));
        // Here the drag starts before the value changes and no end-drag call follows; one frame
        // still moves the bone, and y 0.5 in head space gives 1 + 2 * 0.5 = 2.
        ui.OnItemStartDrag(sy);
        sy.value = 0.5f;
        EngineLoop.RunFrame();
        Assert.True(bone.transform.position == new Vector3(1.5f, 2, 0));
    }

    /// <summary>
    /// Builds one child per segment of the slash-separated path and returns the deepest, so the
    /// bone can sit at the full path given below.
    /// </summary>
    static Transform Nest(Transform parent, string path)
    {
        foreach (var name in path.Split('/'))
            parent = Build3D.Child(parent.gameObject, name).transform;
        return parent;
    }

    [Fact]
    public void GuideLineRunsFromTheLabelToTheBoneNearFrontYawOnly()
    {
        TestScene.New();
        // Fullscreen 1920x1080 sets the screen coordinates used in the trace below.
        Screen.SetResolution(1920, 1080, true);
        var root = Build3D.Root();
        var model = Build3D.Child(root, "Model").AddComponent<ModelDataManager>();
        model.mLowGeometryTemplate = Build3D.Child(root, "Low");
        var bone = Nest(model.mLowGeometryTemplate.transform, "Reference/Hips/Spine/chestmid/UPChest/Neck/Head/head_M_scale/face_L_check_Bone002");
        bone.position = new Vector3(0, 0, 10);
        var cam = Add<Camera>(root, "Camera");
        // The camera covers the left half of the screen, so its centre is at x = 480 rather than
        // 960.
        cam.rect = new Rect(0, 0, 0.5f, 1);
        Build3D.Child(root, "DeformUI").AddComponent<DeformUI>().m_RemajiAfterCamera = cam;
        var scene = Build3D.Child(root, "Scene").AddComponent<ActiveScene>();
        scene.Stage = Build3D.Child(root, "Stage");
        var line = Build3D.Child(root, "Line").AddComponent<GenerateLine>();
        line.mPart = AutoEditPartType.AppleMuscle;
        line.mLine = (RectTransform)Build3D.Child(root, "LineImage").transform;
        root.SetActive(true);

        // Yaws from 60 to 300 inclusive collapse the line to size (0,1); 0, 40 and 320 fall
        // outside that band and draw it.
        foreach (var yaw in new[] { 0f, 40f, 320f, 60f, 180f, 300f })
        {
            scene.Stage.transform.localRotation = Quaternion.Euler(0, yaw, 0);
            EngineLoop.RunFrame();
            if (yaw >= 60f && yaw <= 300f)
                Assert.Equal(new Vector2(0, 1), line.mLine.sizeDelta);
            else
            {
                // Bone at the camera's centre (480,540), moved to the screen's right edge: (1440,540); label (1690,435).
                Near(271.155f, line.mLine.sizeDelta.x);
                Near(157.2176f, line.mLine.localRotation.eulerAngles.z);
            }
        }
        // A bone below the label turns the line downward.
        bone.position = new Vector3(0, -2, 10);
        scene.Stage.transform.localRotation = Quaternion.identity;
        EngineLoop.RunFrame();
        // 198.17 degrees is 180 + 18.17, so the line now runs left and down from the label.
        Near(198.1722f, line.mLine.localRotation.eulerAngles.z);
    }

    [Fact]
    public void SkinSlidersWriteMaterialValuesAndCapturesGoToTheModel()
    {
        TestScene.New();
        var root = Build3D.Root();
        var model = Build3D.Child(root, "Model").AddComponent<ModelDataManager>();
        model.mModelRenderer = Add<MeshRenderer>(root, "Head");
        model.mModelRenderer.sharedMaterial = new Material((Shader)null);
        var plane = Add<MeshRenderer>(root, "Plane");
        var planeMat = new Material((Shader)null);
        plane.sharedMaterial = planeMat;
        // The saver's camera renders a 4x2 texture, which is the size checked on the captured
        // skin.
        var saver = Build3D.Child(root, "Saver", typeof(Camera)).AddComponent<RenderTextureSaver>();
        saver.m_Camera = saver.GetComponent<Camera>();
        saver.width = 4;
        saver.height = 2;
        var skin = Build3D.Child(root, "Skin").AddComponent<GenerateSkin>();
        skin.mainPlane = plane;
        skin.mainSaver = saver;
        // Sliders are looked up under mSkinSliderParent; their parent's name "Face" becomes the
        // "_face_" prefix of the material properties.
        skin.mSkinSliderParent = Build3D.Child(root, "Sliders").transform;
        var faceGroup = Build3D.Child(skin.mSkinSliderParent.gameObject, "Face");
        var derm = NewSlider(faceGroup, "Dermabrasion");
        var bright = NewSlider(faceGroup, "Brightening");
        skin.mToggleMakeup = Add<Toggle>(root, "Makeup");
        skin.mToggleSkin = Add<Toggle>(root, "SkinToggle");
        skin.mToggleDoubleEye = Add<Toggle>(root, "DoubleEyeToggle");
        skin.mToggleEyebrow = Add<Toggle>(root, "EyebrowToggle");
        skin.mSliderDoubleEye = NewSlider(root, "DoubleEye");
        skin.mSliderEyebrow = NewSlider(root, "EyeBrow");
        root.SetActive(true);
        EngineLoop.RunFrame();

        derm.value = 0.5f;
        // Values are applied on end drag, so each change is followed by an OnEndDrag call.
        derm.GetComponent<SliderDrag>().OnEndDrag(At(0, 0));
        bright.value = 0.5f;
        bright.GetComponent<SliderDrag>().OnEndDrag(At(0, 0));
        // A tenth of a second gives the material update and the capture time to run.
        EngineLoop.Run(0.1f);
        // Values go to the plane's own material copy, named after the slider's parent.
        Assert.Equal((0.5f, 0.05f), (skin.MainMaterial.GetFloat("_face_Blend"), skin.MainMaterial.GetFloat("_face_Light")));
        Assert.False(planeMat.HasProperty("_face_Blend"));
        var captured = skin.SkinTexture;
        Assert.Equal((4, 2), (captured.width, captured.height));
        // Index 7 is the last of the 4 * 2 = 8 pixels; it is expected to hold the camera's
        // background colour.
        Assert.Equal((Color32)saver.m_Camera.backgroundColor, captured.GetPixels32()[7]);
        Assert.Same(captured, model.mModelRenderer.material.GetTexture("_MainTex"));

        skin.mSliderDoubleEye.value = 0.3f;
        skin.mSliderDoubleEye.GetComponent<SliderDrag>().OnEndDrag(At(0, 0));
        EngineLoop.Run(0.1f);
        Assert.Equal(0.3f, skin.MainMaterial.GetFloat("_DoubleeyeMask_Blend"));
        var makeup = (Texture2D)model.mModelRenderer.material.GetTexture("_MainTex");
        // The double-eye change leaves a new 4-wide texture on the model, separate from the
        // earlier capture.
        Assert.True(makeup != captured && makeup.width == 4);
    }

    [Fact]
    public void JoystickDrivesSlidersAndAxisByYawAndEasesOnViewChange()
    {
        TestScene.New();
        var root = Build3D.Root();
        var stage = Build3D.Child(root, "Stage");
        var head = Build3D.Child(root, "Head");
        var bone = Build3D.Child(root, "Bone").AddComponent<DeformCommonBone>();
        bone.mHead = head.transform;
        Build3D.Child(root, "DeformUI").AddComponent<DeformUI>().m_Bones.Add(bone);
        var axis = Build3D.Child(root, "Axis").AddComponent<UIAxis3D>();
        axis.mAxisX = (RectTransform)Build3D.Child(root, "AxisX").transform;
        axis.mAxisY = (RectTransform)Build3D.Child(root, "AxisY").transform;
        axis.mAxisZ = (RectTransform)Build3D.Child(root, "AxisZ").transform;
        var eventSlider = Add<EventSlider>(root, "W");
        // The side slider runs from -1 to 1 and is tied to nose_w.
        eventSlider.minValue = -1f;
        var stick = Build3D.Child(root, "Knob").AddComponent<JoyStickRect>();
        stick.YawTransform = stage.transform;
        stick.Axis = axis;
        stick.Slider = eventSlider;
        // All four face sliders span -1 to 1; nose_w starts at 0.25 so its copy into the side
        // slider can be checked.
        var sliders = new[] { "nose_x", "nose_y", "nose_z", "nose_w" }.Select(n => NewSlider(root, n, -1f)).ToList();
        sliders[3].value = 0.25f;
        root.SetActive(true);
        EngineLoop.RunFrame();
        // The face sliders are handed over after the first frame, and the next frame lets the side
        // slider pick up nose_w's 0.25.
        stick.SetFaceSlider(sliders);
        EngineLoop.RunFrame();
        var knob = (RectTransform)stick.transform;

        // Front view: horizontal drives X; the drag reaches the bone through DeformUI.
        Assert.Equal(0.25f, eventSlider.value);
        stick.OnPointerDown(At(0, 0));
        stick.OnDrag(At(30, -80));
        EngineLoop.RunFrame();
        stick.OnPointerUp(At(30, -80));
        // Traced with a knob range of 50: x is 30 / 50 = 0.6, y is -80 / 50 = -1.6, which is
        // clamped to the slider minimum of -1, and z stays at 0.
        Assert.Equal((0.6f, -1f, 0f), (sliders[0].value, sliders[1].value, sliders[2].value));
        // In front view the X axis handle follows the horizontal drag of 30 units.
        Assert.True(new Vector2(30, 0) == axis.mAxisX.anchoredPosition);
        Assert.Equal(0.6f, stick.GetXValue());
        Assert.True(bone.mOffset == new Vector3(0.6f, -1f, 0f));

        // Side view: the Z handle shows and the knob eases from X's 0.6 toward Z's 0.
        stage.transform.localRotation = Quaternion.Euler(0, 90, 0);
        EngineLoop.RunFrame();
        Assert.True(!axis.mAxisX.gameObject.activeSelf && axis.mAxisZ.gameObject.activeSelf);
        // One frame after the turn the knob sits at 0.48 * 50 = 24, between X's old 30 and Z's
        // target 0; after a further second it reaches 0.
        Near(0.48f * 50f, knob.anchoredPosition.x);
        EngineLoop.Run(1f);
        Near(0f, knob.anchoredPosition.x);
        stick.OnPointerDown(At(0, 0));
        stick.OnDrag(At(10, 40));
        stick.OnPointerUp(At(10, 40));
        // In side view the horizontal drag goes to z as 10 / 50 = 0.2 and the vertical drag to y
        // as 40 / 50 = 0.8, while x keeps 0.6.
        Assert.Equal((0.6f, 0.8f, 0.2f), (sliders[0].value, sliders[1].value, sliders[2].value));
        Assert.True(bone.mOffset == new Vector3(0.6f, 0.8f, 0.2f));

        // The side slider drives W both ways.
        eventSlider.value = -0.5f;
        Assert.Equal(-0.5f, sliders[3].value);

        // Yaw bands: X is horizontal below 45, from 135 below 225 and from 315.
        foreach (var (yaw, xy) in new[] { (44f, true), (46f, false), (134f, false), (136f, true), (224f, true), (226f, false), (314f, false), (316f, true) })
        {
            stage.transform.localRotation = Quaternion.Euler(0, yaw, 0);
            // No frame runs between setting the yaw and the assert, so the band is read from the
            // current stage rotation.
            Assert.Equal(xy, stick.IsXYorZY());
        }
    }

    [Fact]
    public void PanelsShowTheNamedItemAndSpacedPartTitles()
    {
        TestScene.New();
        var root = Build3D.Root();
        var panel = Build3D.Child(root, "Panel").AddComponent<ForthFloatControl>();
        // Two items share the name "A", so showing the first also shows the third.
        var items = new[] { "A", "B", "A" }.Select(n => Build3D.Child(panel.gameObject, n)).ToArray();
        var edit = Build3D.Child(root, "EditThird");
        var nose = Build3D.Child(edit, "Nose", typeof(ToggleGroup));
        var title = Build3D.Child(nose, "Title");
        var titles = new[] { "01_Bridge", "02_Tip" }.Select(n => Add<Text>(title, n)).ToList();
        titles.Add(Add<Text>(Build3D.Child(Build3D.Child(edit, "Other", typeof(ToggleGroup)), "Title"), "03_Ab"));
        // InitEditTitle gets the EditThird root; each ToggleGroup under it has a Title whose Text
        // children are rewritten.
        Build3D.Child(root, "Init").AddComponent<InitEditTitle>().m_EditThird = edit.transform;
        root.SetActive(true);
        EngineLoop.RunFrame();

        panel.ShowItem(items[0]);
        Assert.Equal(new[] { true, false, true }, items.Select(i => i.activeSelf));
        panel.ShowItem(items[1]);
        Assert.Equal(new[] { false, true, false }, items.Select(i => i.activeSelf));
        // Each title loses its number prefix and gets a space after every character; the Nose
        // group adds its own label before " · ", while the Other group adds none.
        Assert.Equal(new[] { "鼻 部 · B r i d g e ", "鼻 部 · T i p ", " · A b " }, titles.Select(t => t.text));
    }

    [Fact]
    public void ObjFileLoadsUnderTheStage()
    {
        TestScene.New();
        var stage = new GameObject("Stage");
        // The stage has scale 2; the loaded object is still expected at local scale 0.1 and local
        // position (0,173,0) under it.
        stage.transform.localScale = new Vector3(2, 2, 2);
        string path = Path.GetTempFileName();
        // A single four-corner face with uvs, which splits into two triangles with 6 indices.
        File.WriteAllText(path, "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nvt 0 0\nvt 1 0\nvt 1 1\nvt 0 1\nf 1/1 2/2 3/3 4/4\n");

        // The loader finds the stage on its own and parents the new object under it.
        var obj = RuntimeLoadObj.RutimeLoadObj(path);
        File.Delete(path);
        Assert.Same(stage.transform, obj.transform.parent);
        Assert.True(obj.transform.localScale == new Vector3(0.1f, 0.1f, 0.1f) && obj.transform.localPosition == new Vector3(0, 173, 0));
        var mesh = obj.GetComponentInChildren<MeshFilter>().sharedMesh;
        Assert.Equal((4, 6), (mesh.vertexCount, mesh.triangles.Length));
    }

    [Fact]
    public void AvatarAndActionListsComeFromConfigAndAClickLoadsTheModel()
    {
        TestScene.New();
        // A unique temporary folder keeps repeated or parallel runs from sharing config files.
        string folder = Path.Combine(Path.GetTempPath(), "t3d-assets-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "avatars.json"), "{\"list\":[{\"icon\":\"a.png\",\"model\":\"Models/A\"},{\"icon\":\"a.png\",\"model\":\"Models/B\"}]}");
        File.WriteAllText(Path.Combine(folder, "actions.json"), "{\"list\":[{\"icon\":\"a.png\",\"path\":\"smile.json\"}]}");
        // A 3x2 PNG serves as every icon; its width of 3 is checked on each loaded item.
        File.WriteAllBytes(Path.Combine(folder, "a.png"), new Texture2D(3, 2).EncodeToPNG());
        string oldFolder = Addressables.AssetFolder;
        // The asset folder is swapped for loading and restored right after the load finishes,
        // before the asserts.
        Addressables.AssetFolder = folder;
        // The model addresses in the config point at these registered objects; loading one puts a
        // "(Clone)" under the stage.
        Resources.Register("Models/A", new GameObject("A"));
        Resources.Register("Models/B", new GameObject("B"));

        var root = Build3D.Root();
        var stage = Build3D.Child(root, "Stage");
        Build3D.Child(root, "Scene").AddComponent<ActiveScene>().Stage = stage;
        Build3D.Child(root, "Avatar").AddComponent<AvatarManager>();
        var avatars = Build3D.Child(root, "Avatars").AddComponent<UIAvatarScrollView>();
        avatars.mConfigAddress = "avatars.json";
        avatars.mItemPrefab = ItemPrefab<UIAvatarItem>("avatarItem");
        avatars.mContent = Build3D.Child(root, "AvatarContent").transform;
        avatars.mPart = AVATARPART.Hair;
        var actions = Build3D.Child(root, "Actions").AddComponent<UIActionScrollView>();
        actions.mConfigAddress = "actions.json";
        actions.mItemPrefab = ItemPrefab<UIActionItem>("actionItem");
        actions.mContent = Build3D.Child(root, "ActionContent").transform;
        root.SetActive(true);
        // Runs until idle so the config reads, icon loads and item creation have all finished.
        EngineLoop.RunUntilIdle();
        Addressables.AssetFolder = oldFolder;
        Directory.Delete(folder, true);

        var list = avatars.mContent.GetComponentsInChildren<UIAvatarItem>();
        Assert.Equal(2, list.Length);
        Assert.Single(actions.mContent.GetComponentsInChildren<UIActionItem>());
        Assert.All(list, i => Assert.Equal(3, i.mIcon.texture.width));
        // Clicking B and then A shows that each click replaces the stage's child, leaving only one
        // clone.
        list[1].GetComponent<Button>().onClick.Invoke();
        EngineLoop.RunUntilIdle();
        Assert.Equal(new[] { "B(Clone)" }, stage.transform.Cast<Transform>().Select(t => t.name));
        list[0].GetComponent<Button>().onClick.Invoke();
        EngineLoop.RunUntilIdle();
        Assert.Equal(new[] { "A(Clone)" }, stage.transform.Cast<Transform>().Select(t => t.name));
    }

    /// <summary>
    /// Builds an item prefab with a RawImage child as its icon and registers it under "Prefabs/"
    /// plus the name, where the scroll views look for it.
    /// </summary>
    static GameObject ItemPrefab<T>(string name) where T : UIIconItem
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<T>().mIcon = Add<RawImage>(prefab, "Icon");
        Resources.Register("Prefabs/" + name, prefab);
        return prefab;
    }
}
