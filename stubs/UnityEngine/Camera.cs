// Stand-in for Unity's Camera: a plain pinhole projection (Unity's default 60 degree field of view)
// from the camera's transform onto Screen.width x Screen.height pixels; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float fieldOfView = 60f;

        // The first enabled camera tagged MainCamera, else null.
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        // Half extents of the view at camera-space depth z.
        static Vector2 HalfSize(float z)
        {
            float h = z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * Screen.width / Screen.height, h);
        }
        // Viewport: (0,0) bottom left, (1,1) top right, z = depth along the camera's forward.
        Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var half = HalfSize(local.z);
            if (half.y == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / half.x * 0.5f, 0.5f + local.y / half.y * 0.5f, local.z);
        }
        Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var half = HalfSize(v.z);
            var local = new Vector3((v.x - 0.5f) * 2f * half.x, (v.y - 0.5f) * 2f * half.y, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }
}
