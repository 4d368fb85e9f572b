// Stand-in for UnityEngine.Camera (engine host): a plain perspective projection through the
// camera's transform; rendering draws nothing, so a render is the cleared target.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_Enabled = new List<Camera>();

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture;

        public static Camera main => s_Enabled.Find(c => c.tag == "MainCamera");

        void OnEnable() { s_Enabled.Add(this); }
        void OnDisable() { s_Enabled.Remove(this); }

        int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public int pixelWidth => Mathf.RoundToInt(TargetWidth * rect.width);
        public int pixelHeight => Mathf.RoundToInt(TargetHeight * rect.height);

        // Camera space: x right, y up, z forward; the returned z is the depth along forward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = pixelHeight * 0.5f / (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = TargetWidth * rect.x + pixelWidth * 0.5f + p.x / p.z * focal;
            float y = TargetHeight * rect.y + pixelHeight * 0.5f + p.y / p.z * focal;
            return new Vector3(x, y, p.z);
        }

        public void Render()
        {
            if (targetTexture != null) targetTexture.Fill(backgroundColor);
        }
    }
}
