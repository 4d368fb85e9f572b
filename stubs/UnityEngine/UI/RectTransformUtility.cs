// Stand-in for UnityEngine.RectTransformUtility (engine host): screen points on a screen-space-overlay
// canvas, where a screen pixel is a world unit. The screen ray runs along +z and meets the rect's
// plane; a camera is treated the same way (the app's canvases are overlay).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
            Vector3 normal = rect.rotation * new Vector3(0f, 0f, -1f);
            float along = Vector3.Dot(Vector3.forward, normal);
            if (Mathf.Approximately(along, 0f)) return false;
            float dist = Vector3.Dot(rect.position - origin, normal) / along;
            if (dist <= 0f) return false;
            worldPoint = origin + Vector3.forward * dist;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
