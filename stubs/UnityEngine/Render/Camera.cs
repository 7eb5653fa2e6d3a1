// A stand-in for the Unity engine: Camera, with an orthographic projection onto Screen's size. Nothing is drawn.
using System;

namespace UnityEngine
{
    /// <summary>
    /// World points here always use the orthographic formula, ignoring the orthographic flag and
    /// the camera's rotation, which Unity's Camera honours.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float depth;

        static Camera cachedMain;

        public static Camera main
        {
            get
            {
                if (IsMain(cachedMain)) return cachedMain;
                cachedMain = null;
                foreach (GameObject go in EngineLoop.SceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (IsMain(c)) { cachedMain = c; break; }
                }
                return cachedMain;
            }
        }
        static bool IsMain(Camera c)
        {
            return c != null && c.enabled && !c.gameObject.isAsset && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera";
        }

        public int pixelWidth { get { return Math.Max(1, Screen.width); } }
        public int pixelHeight { get { return Math.Max(1, Screen.height); } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize * 2f, w = h * aspect;
            return new Vector3(c.x + (position.x - 0.5f) * w, c.y + (position.y - 0.5f) * h, c.z + position.z);
        }
    }
}
