// Stand-in for Unity's Camera, Skybox and AudioListener (the global listener volume the audio stand-in can read): camera settings and the projection math from world to viewport
// and screen (screen size from Screen, portrait 1080 x 1920). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        /// <summary>Viewport rectangle in normalized screen coordinates.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The enabled, active camera tagged "MainCamera" (lowest id first).</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in cameras)
                    if (!c.destroyed && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public float aspect => pixelHeight > 0 ? pixelWidth / (float)pixelHeight : 1f;

        // Half extents of the view at distance z.
        Vector2 HalfView(float z)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView(local.z);
            return new Vector3((local.x / half.x + 1f) * 0.5f, (local.y / half.y + 1f) * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(rect.x * Screen.width + v.x * pixelWidth, rect.y * Screen.height + v.y * pixelHeight, v.z);
        }

        internal override void OnAddedInternal() { cameras.Add(this); }
        internal override void OnDestroyedInternal() { cameras.Remove(this); }
    }

    public class Skybox : Behaviour
    {
        public Material material;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
