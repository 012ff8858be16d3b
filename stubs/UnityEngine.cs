// Stand-in for the engine: only what the project's code and the host call. There is no renderer,
// no window and no editor; the host drives frames through PlayerLoop.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>
        /// Deep copy of the original's whole GameObject hierarchy. References that point inside
        /// the copied hierarchy are pointed at the copies; events start with no listeners.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // An original that is neither a GameObject nor a Component fails this cast; Unity's
            // Instantiate also clones other objects such as ScriptableObjects.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent);
            }
            // No Awake or OnEnable runs on the copies, unlike Unity; their first call is Start
            // from PlayerLoop.Frame.
            return (T)map[original];
        }

        /// <summary>
        /// A GameObject is deactivated and taken out of its parent, so nothing finds or runs it
        /// again; anything else holds no engine memory here and is left to the collector.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Takes effect at once and leaves the object non-null; Unity destroys after the
            // current frame's updates, and a destroyed object then compares equal to null. A
            // Component passed in stays attached and keeps its Update running, whereas Unity
            // removes it.
            if (obj is GameObject g)
            {
                g.SetActive(false);
                g.transform.SetParent(null);
            }
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            source.transform.CopyTo(copy.transform);
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(n);
                    map[c] = n;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies the fields the engine would serialise: every field of the stand-in's own
        /// components, and the public fields of the project's.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            bool own = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || own) && !f.IsInitOnly)
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object n) ? n : o;
            }
            if (value is UnityEventBase)
            {
                return Activator.CreateInstance(value.GetType());
            }
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return copy;
            }
            // Any other reference, such as a List or Dictionary, is shared between original and
            // copy; Unity gives the copy its own List and leaves a Dictionary field at its initial
            // value.
            return value;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject here gets a RectTransform; Unity's new GameObject gets a plain
            // Transform.
            Attach(new RectTransform());
            transform = (Transform)components[0];
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// As in the engine, the coroutines of a behaviour end when its GameObject is deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent, unlike Unity.
            activeSelf = value;
            if (!value)
            {
                foreach (MonoBehaviour m in GetComponentsInChildren<MonoBehaviour>(true))
                {
                    m.StopAllCoroutines();
                }
            }
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m)
            {
                PlayerLoop.behaviours.Add(m);
            }
        }

        /// <summary>
        /// Unity calls Awake and OnEnable on the new component at once; here it waits for Start
        /// from the player loop.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Transform : Component
    {
        public List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation;
        public Vector3 position;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Only the child lists change; position and scale are not adjusted as Unity's SetParent
        /// does to keep the world position.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
        }

        internal virtual void CopyTo(Transform t)
        {
            t.localScale = localScale;
            t.localRotation = localRotation;
            t.position = position;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 pivot;

        public Rect rect
        {
            get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); }
        }

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            RectTransform r = (RectTransform)t;
            r.sizeDelta = sizeDelta;
            r.anchoredPosition = anchoredPosition;
            r.anchorMin = anchorMin;
            r.anchorMax = anchorMax;
            r.pivot = pivot;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class Coroutine
    {
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float waitUntil;
        internal Coroutine waitFor;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the routine up to its first yield at once, as the engine does; the player loop
        /// steps it on later frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
            coroutines.Clear();
        }

        internal void StepAll()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        void Step(Coroutine c)
        {
            if (Time.time < c.waitUntil || (c.waitFor != null && !c.waitFor.done))
            {
                return;
            }
            c.waitFor = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    PlayerLoop.Report(e);
                    c.done = true;
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds w)
                {
                    c.waitUntil = Time.time + w.seconds;
                }
                // Null, WaitForEndOfFrame and any other value resume on the next frame; Unity
                // resumes a WaitForEndOfFrame later in the same frame.
                c.waitFor = current as Coroutine;
                return;
            }
        }
    }

    /// <summary>
    /// Stand-in only: what the engine's player loop does each frame.
    /// </summary>
    public static class PlayerLoop
    {
        public static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        /// <summary>
        /// Exceptions thrown by Start, Update or a coroutine; the engine logs them and goes on.
        /// </summary>
        public static List<Exception> errors = new List<Exception>();

        public static void Frame()
        {
            // Every frame advances time by exactly one sixtieth of a second; in Unity deltaTime is
            // the measured length of the frame.
            Time.deltaTime = 1f / 60f;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour m in all)
            {
                // Only Start and Update are called here; Awake, OnEnable, LateUpdate and the other
                // messages Unity sends never run.
                if (!m.started && m.isActiveAndEnabled)
                {
                    m.started = true;
                    Call(m, "Start");
                }
            }
            foreach (MonoBehaviour m in all)
            {
                if (m.started && m.isActiveAndEnabled)
                {
                    Call(m, "Update");
                }
            }
            foreach (MonoBehaviour m in all)
            {
                m.StepAll();
            }
        }

        static void Call(MonoBehaviour m, string method)
        {
            // A Start that returns IEnumerator is invoked but its enumerator is dropped, so none
            // of its body runs; Unity runs such a Start as a coroutine.
            MethodInfo info = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                info?.Invoke(m, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Debug.Log(e);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F11 = 292
    }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        /// <summary>
        /// Stand-in only: the key is down for the next frame and comes up on the frame after.
        /// </summary>
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        internal static void NextFrame()
        {
            up = down;
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Abs(float f) { return Math.Abs(f); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // max itself is never returned here, while Unity's float Range can return it.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color gray { get { return new Color(.5f, .5f, .5f); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, .92f, .016f); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }

        /// <summary>
        /// Equality is exact here; Unity's Color == treats colours a tiny distance apart as equal.
        /// </summary>
        public static bool operator ==(Color x, Color y) { return x.Equals(y); }
        public static bool operator !=(Color x, Color y) { return !x.Equals(y); }
        public override bool Equals(object o) { return o is Color c && c.r == r && c.g == g && c.b == b && c.a == a; }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion() { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 size { get { return new Vector2(width, height); } }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Stand-in only: the engine loads sprites as assets.
        /// </summary>
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public class Texture2D : Object
    {
        public int width, height;
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// format and mipChain are ignored: pixels are kept as float colours whatever the format,
        /// with no mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        /// <summary>
        /// Does nothing here, where Unity sends the pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Copies from RenderTexture.active, which holds blank pixels: there is no renderer.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, RenderTexture.active.pixels[y * RenderTexture.active.width + x]);
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            BigGustave.PngBuilder png = BigGustave.PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = GetPixel(x, y);
                    png.SetPixel(new BigGustave.Pixel(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a), false), x, height - 1 - y);
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                png.Save(stream);
                return stream.ToArray();
            }
        }

        static byte Byte(float f)
        {
            return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255);
        }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public int width, height;
        internal Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// There is no screen: writes a blank image.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, new Texture2D(64, 64).EncodeToPNG());
        }
    }

    public static class Application
    {
        static string persistent, cache;

        /// <summary>
        /// From PERSISTENT_DATA_PATH, else a folder under the user's home; settable for tests.
        /// </summary>
        public static string persistentDataPath
        {
            get { return persistent ??= Folder("PERSISTENT_DATA_PATH", "data"); }
            set { persistent = Directory.CreateDirectory(value).FullName; }
        }

        public static string temporaryCachePath
        {
            get { return cache ??= Folder("TEMPORARY_CACHE_PATH", "cache"); }
            set { cache = Directory.CreateDirectory(value).FullName; }
        }

        static string Folder(string variable, string fallback)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wordgame", fallback);
            }
            return Directory.CreateDirectory(path).FullName;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
