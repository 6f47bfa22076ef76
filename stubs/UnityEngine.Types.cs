// Stand-in for the Unity engine (UnityEngine), continued: transforms, math values, field-only
// components, and the engine's static services (Time, PlayerPrefs kept in memory, Input,
// Application, Debug, scenes). Only the members the scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Positions are world positions; moving a transform moves its children with it.</summary>
    public class Transform : Component
    {
        internal Transform parent_t;
        internal List<Transform> children = new List<Transform>();
        Vector3 world_position;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Vector3 position
        {
            get { return world_position; }
            set
            {
                var delta = value - world_position;
                world_position = value;
                foreach (var child in children) child.position += delta;
            }
        }

        public Quaternion rotation { get { return new Quaternion { euler = eulerAngles }; } set { eulerAngles = value.euler; } }
        public Transform parent { get { return parent_t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// For a root transform this stub gives 0 from GetSiblingIndex, and SetSiblingIndex does
        /// nothing; Unity orders root objects among the scene's roots.
        /// </summary>
        public int GetSiblingIndex() { return parent_t == null ? 0 : parent_t.children.IndexOf(this); }

        public void SetParent(Transform new_parent)
        {
            if (parent_t != null) parent_t.children.Remove(this);
            parent_t = new_parent;
            if (new_parent != null) new_parent.children.Add(this);
            Engine.Activate(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (parent_t == null) return;
            parent_t.children.Remove(this);
            parent_t.children.Insert(Math.Min(index, parent_t.children.Count), this);
        }

        /// <summary>Turns in yaw and pitch toward the target.</summary>
        public void LookAt(Transform target)
        {
            var d = target.position - position;
            eulerAngles = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) / Deg, MathF.Atan2(d.x, d.z) / Deg, 0);
        }

        public void Translate(float x, float y, float z) { Translate(x, y, z, this); }

        public void Translate(float x, float y, float z, Transform relativeTo)
        {
            var v = new Vector3(x, y, z);
            if (relativeTo != null) v = Rotate(relativeTo.eulerAngles, v);
            position += v;
        }

        const float Deg = MathF.PI / 180;

        /// <summary>Unity's order: z, then x, then y.</summary>
        static Vector3 Rotate(Vector3 e, Vector3 v)
        {
            float z = e.z * Deg, x = e.x * Deg, y = e.y * Deg;
            v = new Vector3(v.x * MathF.Cos(z) - v.y * MathF.Sin(z), v.x * MathF.Sin(z) + v.y * MathF.Cos(z), v.z);
            v = new Vector3(v.x, v.y * MathF.Cos(x) - v.z * MathF.Sin(x), v.y * MathF.Sin(x) + v.z * MathF.Cos(x));
            return new Vector3(v.x * MathF.Cos(y) + v.z * MathF.Sin(y), v.y, -v.x * MathF.Sin(y) + v.z * MathF.Cos(y));
        }
    }

    public class RectTransform : Transform
    {
        public Vector3 anchoredPosition3D;
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return new Vector2(anchoredPosition3D.x, anchoredPosition3D.y); }
            set { anchoredPosition3D = new Vector3(value.x, value.y, anchoredPosition3D.z); }
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public static float SqrMagnitude(Vector3 v) { return v.sqrMagnitude; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    /// <summary>Keeps just the three angles.</summary>
    public struct Quaternion
    {
        internal Vector3 euler;
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { euler = new Vector3(x, y, z) }; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
    }

    public class Camera : Behaviour { }
    public class Renderer : Behaviour { public int sortingOrder; }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }
    public class MeshRenderer : Renderer { }
    public class TextMesh : Component { public string text = ""; public Color color = Color.white; }
    public class Collider : Behaviour { }
    public class SphereCollider : Collider { public float radius = 0.5f; }
    public class TextAsset : Object { public string text; }
    public class Sprite : Object { }
    public class RectOffset { public int left, right; }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Play sets this and only Stop clears it, since no clip ever plays out; in Unity it turns
        /// false again when the clip ends.
        /// </summary>
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>Plays no animation; a state may carry an animation event, sent when it plays.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, string> events = new Dictionary<string, string>();
        public void SetBool(string name, bool value) { }

        public void Play(string state)
        {
            string message;
            if (events.TryGetValue(state, out message)) Engine.SendToObject(gameObject, message);
        }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        internal static float time;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) { int v; return values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();
        /// <summary>
        /// NextDouble never returns 1, so this value lies in [0, 1); Unity's Random.value can also
        /// return 1.
        /// </summary>
        public static float value { get { return (float)source.NextDouble(); } }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.pressed == key; }
    }

    public static class Application
    {
        public static void LoadLevel(string name) { Engine.LoadAtEndOfFrame(name); }
        /// <summary>
        /// Only logs the address; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Only sets the flag that ends Engine.Run; Unity shuts the player down.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class AsyncOperation
    {
        public bool isDone;
        public float progress;
        public bool allowSceneActivation = true;
    }

    public class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene is built all at once by the next Engine.Frame; Unity loads it over several
        /// frames in the background.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadAtEndOfFrame(sceneName); }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static int maxNumberOfSamplesPerFrame;
    }
}
