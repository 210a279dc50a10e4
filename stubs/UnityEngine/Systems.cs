// Stand-in for the Unity engine's services the game's scripts call: Debug, Application, Cursor,
// Input, Resources, SceneManagement, XR, Physics and the script attributes. Not Unity's code. The
// members marked "host" are the host's part: the example or a test sets what a device would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, Android }

    public static class Application
    {
        static bool focused = true;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        /// <summary>Whether the window has focus; setting it (host) sends OnApplicationFocus.</summary>
        public static bool isFocused
        {
            get { return focused; }
            set { focused = value; Engine.Broadcast("OnApplicationFocus", value); }
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>The gamepad: axes hold their value, a button is down for the one frame it is pressed.</summary>
    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> pressed = new HashSet<string>();

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; } // host
        public static void PressButton(string buttonName) { pressed.Add(buttonName); }       // host
        internal static void EndFrame() { pressed.Clear(); }
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }

        /// <summary>Host: what the build ships under that name; a GameObject becomes a prefab.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject g) g.isPrefab = true;
            assets[path] = asset;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>The ray against each collider as a sphere round its position.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            System.Numerics.Vector3 d = System.Numerics.Vector3.Normalize(direction.N);
            foreach (Collider c in Engine.Live<Collider>())
            {
                System.Numerics.Vector3 to = (c.transform.position - origin).N;
                float along = System.Numerics.Vector3.Dot(to, d);
                float miss = to.LengthSquared() - along * along, r2 = c.radius * c.radius;
                if (miss > r2) continue;
                float half = MathF.Sqrt(r2 - miss);
                if (along + half >= 0f && along - half <= maxDistance) hits.Add(new RaycastHit { collider = c });
            }
            return hits.ToArray();
        }

        // OnTriggerEnter, to the scripts on both objects, when a trigger starts to overlap another collider.
        internal static void Triggers()
        {
            List<Collider> colliders = Engine.Live<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
                    Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
                }
            touching = now;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Host: what builds the scene of that name.</summary>
        public static void Register(string sceneName, Action build) { scenes[sceneName] = build; }

        public static void LoadScene(string sceneName) { Engine.LoadScene(scenes[sceneName]); }
    }
}

namespace UnityEngine.XR
{
    public static class InputTracking
    {
        public static int recentered { get; private set; }
        public static void Recenter() { recentered++; }
    }

    public static class XRDevice
    {
        public static bool isPresent { get; set; } // host: no headset unless a test says so
    }
}

namespace UnityEngine.UI
{
    // The scripts name this namespace but use none of its types.
    static class Namespace { }
}
