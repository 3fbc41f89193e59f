// Stand-in for Unity's Camera, Canvas and Screen: nothing is drawn; projections are plain maths on the simulated screen.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// These are settable here with fixed defaults; in Unity they are read-only and come from
        /// the actual window or display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;

        // The first enabled camera tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject root in UnityHost.Engine.Roots)
                {
                    foreach (Camera c in root.GetComponentsInChildren<Camera>())
                    {
                        if (!c.isActiveAndEnabled)
                        {
                            continue;
                        }
                        if (c.CompareTag("MainCamera"))
                        {
                            return c;
                        }
                        // Unity gives null when no enabled camera is tagged MainCamera; this stub
                        // falls back to the first enabled one.
                        first = first ?? c;
                    }
                }
                return first;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float aspect = (float)Screen.width / Screen.height;
            float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            if (Math.Abs(halfH) < 1e-6f)
            {
                return new Vector3(0.5f, 0.5f, p.z);
            }
            return new Vector3(p.x / (halfH * aspect) * 0.5f + 0.5f, p.y / halfH * 0.5f + 0.5f, p.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public Camera worldCamera { get; set; }
    }
}
