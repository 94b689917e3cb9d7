// Stand-in for the engine (not on these machines): input, cameras, rays and box colliders, as far
// as the game's scripts call them. The screen is 800 x 600 pixels. Press, Release and Drag are
// the host's part: each sets the input of the next frame only.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static bool down, up;
        static Vector3 mouse;
        static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition => mouse;
        public static int touchCount => touches.Length;

        /// <summary>
        /// This and GetButtonUp ignore the button name, so every button reads the same state,
        /// unlike Unity, which keeps each named button apart.
        /// </summary>
        public static bool GetButtonDown(string button) => down;

        public static bool GetButtonUp(string button) => up;

        public static Touch GetTouch(int index) => touches[index];

        public static void Press(float x, float y)
        {
            down = true;
            mouse = new Vector3(x, y, 0);
        }

        public static void Release(float x, float y)
        {
            up = true;
            mouse = new Vector3(x, y, 0);
        }

        public static void Drag(float deltaX) =>
            touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(deltaX, 0) } };

        internal static void EndFrame()
        {
            down = up = false;
            touches = new Touch[0];
        }
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public class Camera : Behaviour
    {
        const float width = 800, height = 600, fieldOfView = 60;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 point)
        {
            // Only the camera's yaw turns the ray, and its direction is not made unit length;
            // Unity's ray also follows pitch and roll and has a normalized direction.
            float yaw = transform.eulerAngles.y * (float)Math.PI / 180;
            float scale = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float right = (point.x / width * 2 - 1) * scale * width / height;
            float up = (point.y / height * 2 - 1) * scale;
            Vector3 direction = new Vector3((float)(Math.Sin(yaw) + right * Math.Cos(yaw)), up, (float)(Math.Cos(yaw) - right * Math.Sin(yaw)));
            return new Ray { origin = transform.position, direction = direction };
        }

        public Vector3 ScreenToViewportPoint(Vector3 point) => new Vector3(point.x / width, point.y / height, point.z);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    /// <summary>A box of the given size around its object's position, aligned with the world axes.</summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        internal bool Overlaps(Collider other) =>
            Math.Abs(transform.position.x - other.transform.position.x) <= (size.x + other.size.x) / 2 &&
            Math.Abs(transform.position.y - other.transform.position.y) <= (size.y + other.size.y) / 2 &&
            Math.Abs(transform.position.z - other.transform.position.z) <= (size.z + other.size.z) / 2;
    }

    public static class Physics
    {
        /// <summary>The nearest active collider the ray goes through.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (Collider box in Object.FindObjectsOfType<Collider>())
            {
                float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
                float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] center = { box.transform.position.x, box.transform.position.y, box.transform.position.z };
                float[] half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
                float enter = 0, exit = float.MaxValue;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    float near = (center[i] - half[i] - origin[i]) / direction[i];
                    float far = (center[i] + half[i] - origin[i]) / direction[i];
                    enter = Math.Max(enter, Math.Min(near, far));
                    exit = Math.Min(exit, Math.Max(near, far));
                }
                if (enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    hit.collider = box;
                }
            }
            return hit.collider != null;
        }
    }
}
