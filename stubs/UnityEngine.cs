// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): not the engine, only
// the members that the game's scripts and the example host call, written from those callers. It
// runs the scripts' lifecycle frame by frame for the host; there is no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object is == null and converts to false, as in the
    /// engine.
    /// </summary>
    public class Object
    {
        internal const BindingFlags all_fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal bool destroyed;

        public string name { get; set; }

        private static bool IsNull(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Copies the object with its children and components; references that lead inside the
        /// copied hierarchy point at the copies. The copy is awoken at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(original, parent, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type type = pair.Key.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                {
                    // Unity copies only serialized fields and gives a serializable class field its
                    // own copy. This copies every field, private ones too, and shares non-engine
                    // references such as lists or class instances between original and copy. Only
                    // engine objects and arrays of them are remapped.
                    foreach (FieldInfo field in type.GetFields(all_fields))
                    {
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                    }
                }
            }
            // Unity awakes only the new copy's active components. This awakes every scene
            // component not yet awoken, including inactive ones.
            EngineHost.AwakeAll();
            return copy;
        }

        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)RuntimeHelpers.GetUninitializedObject(component.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                CopyHierarchy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object[] array)
            {
                var copy = (Object[])array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy[i] = (Object)Remap(copy[i], map);
                }
                return copy;
            }
            return value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                EngineHost.pending_destroy.Add(obj);
            }
        }

        /// <summary>
        /// Takes effect at once: OnDestroy runs on every awoken component, children first.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject game_object)
            {
                foreach (Transform child in game_object.transform.children.ToList())
                {
                    DestroyImmediate(child.gameObject);
                }
                foreach (Component component in game_object.components.Where(c => c.awoken).ToList())
                {
                    EngineHost.Call(component, "OnDestroy");
                }
                game_object.components.ForEach(c => c.destroyed = true);
                game_object.transform.parent = null;
                EngineHost.objects.Remove(game_object);
            }
            else if (obj is Component component)
            {
                if (component.awoken)
                {
                    EngineHost.Call(component, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Passing a Component throws InvalidCastException here; Unity keeps that component's
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keep_on_load = true;
        }

        /// <summary>
        /// Active scene objects only: prefab assets are not found.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Asking for GameObject gives an empty array here, because only components are
            // searched. Unity returns GameObjects too.
            return EngineHost.SceneComponents().OfType<T>().Where(c => ((Component)(Object)c).gameObject.activeInHierarchy).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep_on_load;
        internal bool is_prefab;
        private bool active_self = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineHost.objects.Add(this);
        }

        public bool activeSelf => active_self;
        public bool activeInHierarchy => active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool in_scene => !destroyed && !is_prefab && (transform.parent == null || transform.parent.gameObject.in_scene);

        public void SetActive(bool value)
        {
            // This only sets a flag. Unity also runs OnEnable and OnDisable, and Awake on first
            // activation.
            active_self = value;
        }

        /// <summary>
        /// Adds the components that the type requires first. As the engine's serializer leaves
        /// none null, each serialized field of a [Serializable] class type gets a new instance.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            // Unlike Unity, no Awake runs when the component is added; it waits for the next
            // AwakeAll.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(all_fields))
                {
                    Type field_type = field.FieldType;
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) == null &&
                        field_type.IsClass && field_type.IsDefined(typeof(SerializableAttribute), false) && !field_type.IsArray && field_type != typeof(string))
                    {
                        field.SetValue(component, Activator.CreateInstance(field_type));
                    }
                }
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Inactive children are searched too, where Unity's default skips components on inactive
        /// objects.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Subtree().SelectMany(o => o.components.OfType<T>()).ToArray();

        private IEnumerable<GameObject> Subtree()
        {
            return new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.Subtree()));
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// Position is the parent's position plus localPosition; scale and a parent's rotation are not
    /// kept.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parent_transform;

        public Vector3 localPosition;
        public Quaternion rotation;

        public Transform parent
        {
            get => parent_transform;
            // Unity's parent setter keeps the world position. This keeps localPosition instead, so
            // the world position moves with the new parent.
            set
            {
                parent_transform?.children.Remove(this);
                parent_transform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        /// <summary>
        /// This adds to the Euler angles, while Unity composes the turn in local space. The two
        /// agree only in simple cases, such as a turn about y alone with no tilt.
        /// </summary>
        public void Rotate(float x, float y, float z)
        {
            eulerAngles += new Vector3(x, y, z);
        }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            double to_degrees = 180 / Math.PI;
            eulerAngles = new Vector3((float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * to_degrees),
                                      (float)(Math.Atan2(d.x, d.z) * to_degrees), 0);
        }
    }

    /// <summary>
    /// Looks straight down on the world's x-z plane, one world unit a pixel, the screen's centre
    /// over the world's origin.
    /// </summary>
    public class Camera : Component
    {
        /// <summary>
        /// Neither projection below uses this value, unlike a Unity perspective camera.
        /// </summary>
        public float fieldOfView = 60;

        public static Camera main => EngineHost.SceneComponents().OfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera" && c.gameObject.activeInHierarchy);

        public Ray ScreenPointToRay(Vector3 point)
        {
            return new Ray(new Vector3(point.x - Screen.width / 2f, 1000, point.y - Screen.height / 2f), new Vector3(0, -1, 0));
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            return new Vector3(point.x + Screen.width / 2f, point.z + Screen.height / 2f, 1000 - point.y);
        }
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// This is a plain field. Unity's material getter creates and returns a per-renderer copy
        /// named with " (Instance)".
        /// </summary>
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// An axis-aligned box: the object's position plus center, of the given size.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box collider of an active scene object that the ray meets.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                float near = 0, far = float.MaxValue;
                Vector3 centre = box.transform.position + box.center;
                for (int i = 0; i < 3; i++)
                {
                    float low = centre[i] - box.size[i] / 2, high = centre[i] + box.size[i] / 2;
                    float origin = ray.origin[i], direction = ray.direction[i];
                    if (direction == 0)
                    {
                        far = origin < low || origin > high ? -1 : far;
                        continue;
                    }
                    float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // A ray that starts inside a box hits it here at distance 0, while Unity's Raycast
                // does not report colliders that contain its origin. Box rotation and scale are
                // not applied here, unlike Unity.
                if (near <= far && near < hit.distance)
                {
                    hit = new RaycastHit { collider = box, distance = near };
                }
            }
            return hit.collider != null;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal float waited;
        internal int frame;
    }

    /// <summary>
    /// Waits in scaled time, so it stands still while the time scale is 0.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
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

        /// <summary>
        /// Any index other than 0 or 1 gives z here; Unity's indexer throws for indices outside 0
        /// to 2.
        /// </summary>
        public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Vector2Int
    {
        public int x, y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2Int operator +(Vector2Int a, Vector2Int b) => new Vector2Int(a.x + b.x, a.y + b.y);
    }

    /// <summary>
    /// Keeps the Euler angles it was made from.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => default;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class ColorUtility
    {
        /// <summary>
        /// Reads "#RRGGBB".
        /// </summary>
        public static bool TryParseHtmlString(string html, out Color color)
        {
            color = default;
            // Only "#RRGGBB" is read here. Unity also accepts "#RGB", "#RGBA", "#RRGGBBAA" and
            // color names such as "red".
            if (html == null || html.Length != 7 || html[0] != '#' ||
                !int.TryParse(html.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb))
            {
                return false;
            }
            color = new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
            return true;
        }
    }

    public static class Mathf
    {
        public static float Abs(float value) => Math.Abs(value);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>
        /// Lerps the short way round the circle.
        /// </summary>
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360 + 360) % 360;
            return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>
    /// Only these two keys exist, so Host's key command can parse no other name; Unity's KeyCode
    /// has many more.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    /// <summary>
    /// Returns what the host set; a pressed button or key is released after the next frame.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<object> pressed = new HashSet<object>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button) => pressed.Contains(button);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        /// <summary>
        /// An axis that was never set reads 0 here, where Unity throws ArgumentException for an
        /// axis missing from its input settings.
        /// </summary>
        public static float GetAxis(string axis_name) => axes.GetValueOrDefault(axis_name);

        /// <summary>
        /// For the host: a mouse button (its number) or a KeyCode, down for the next frame.
        /// </summary>
        public static void Press(object button_or_key)
        {
            pressed.Add(button_or_key);
        }

        /// <summary>
        /// For the host: holds the axis at the value until it is set again.
        /// </summary>
        public static void SetAxis(string axis_name, float value)
        {
            axes[axis_name] = value;
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here; Unity reports the actual window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    /// <summary>
    /// Prints what it was asked and keeps it for the host.
    /// </summary>
    public static class Application
    {
        public static bool quit_requested;
        public static string opened_url;

        public static void Quit()
        {
            quit_requested = true;
            Console.WriteLine("[Application] quit requested");
        }

        public static void OpenURL(string url)
        {
            opened_url = url;
            Console.WriteLine("[Application] open " + url);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary>
    /// A method that the editor's context menu calls by its item's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public readonly string menu_item;

        public ContextMenu(string menu_item)
        {
            this.menu_item = menu_item;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    /// <summary>
    /// The engine's part that the host drives: scene builders, prefab assets, frames with their
    /// lifecycle calls, coroutines and deferred destroys.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pending_destroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> scene_builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pending_scene;
        internal static string scene_name;
        private static int frame_count;

        public static void RegisterScene(string name, Action build)
        {
            scene_builders[name] = build;
        }

        /// <summary>
        /// A prefab asset is outside the scene: no lifecycle, not found, kept over scene loads.
        /// </summary>
        public static void MarkPrefab(GameObject prefab)
        {
            prefab.is_prefab = true;
        }

        /// <summary>
        /// One frame: a pending scene load, Starts, Updates, coroutines, deferred destroys; then
        /// the pressed input is released.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            frame_count++;
            Time.deltaTime = seconds * Time.timeScale;
            if (pending_scene != null)
            {
                LoadPendingScene();
            }
            foreach (Component component in SceneComponents().Where(c => !c.started))
            {
                if (Runs(component) && !component.started)
                {
                    component.started = true;
                    Call(component, "Start");
                }
            }
            foreach (Component component in SceneComponents().Where(c => c.started))
            {
                if (Runs(component))
                {
                    Call(component, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                Step(coroutine);
            }
            while (pending_destroy.Count > 0)
            {
                Object obj = pending_destroy[0];
                pending_destroy.RemoveAt(0);
                Object.DestroyImmediate(obj);
            }
            Input.pressed.Clear();
        }

        /// <summary>
        /// Destroys every object, kept ones too, and forgets time scale, input and coroutines: a
        /// fresh start of the program.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToList())
            {
                Object.DestroyImmediate(root);
            }
            objects.Clear();
            coroutines.Clear();
            pending_destroy.Clear();
            pending_scene = null;
            Time.timeScale = 1;
            Input.pressed.Clear();
            Input.axes.Clear();
            Input.mousePosition = default;
            Application.quit_requested = false;
            Application.opened_url = null;
        }

        /// <summary>
        /// An exception thrown by a script is printed to stderr and the frame goes on, as in the
        /// engine.
        /// </summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e is TargetInvocationException t ? t.InnerException : e);
            }
        }

        internal static List<Component> SceneComponents()
        {
            return objects.Where(o => o.in_scene).SelectMany(o => o.components).ToList();
        }

        internal static void AwakeAll()
        {
            // Inactive components are awoken too, while Unity waits until their object becomes
            // active.
            foreach (Component component in SceneComponents().Where(c => !c.awoken))
            {
                if (!component.destroyed)
                {
                    component.awoken = true;
                    Call(component, "Awake");
                }
            }
        }

        internal static void Call(Component component, string method_name)
        {
            var key = (component.GetType(), method_name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = component.GetType().GetMethod(method_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(component, null));
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        private static bool Runs(Component component)
        {
            return !component.destroyed && component.gameObject.in_scene && component.gameObject.activeInHierarchy;
        }

        private static void LoadPendingScene()
        {
            string name = pending_scene;
            pending_scene = null;
            if (!scene_builders.TryGetValue(name, out Action build))
            {
                Console.Error.WriteLine("Scene '" + name + "' couldn't be loaded: no builder is registered for it");
                return;
            }
            foreach (GameObject root in objects.Where(o => o.in_scene && o.transform.parent == null && !o.keep_on_load).ToList())
            {
                Object.DestroyImmediate(root);
            }
            scene_name = name;
            build();
            AwakeAll();
        }

        /// <summary>
        /// A coroutine stops with its object, and resumes no earlier than the frame after it
        /// yielded.
        /// </summary>
        private static void Step(Coroutine coroutine)
        {
            if (!Runs(coroutine.owner))
            {
                coroutines.Remove(coroutine);
                return;
            }
            // Any other yielded value, such as a nested Coroutine or IEnumerator, resumes on the
            // next frame. Unity instead waits for a yielded Coroutine to finish.
            if (coroutine.frame == frame_count ||
                coroutine.wait is WaitForSeconds wait && (coroutine.waited += Time.deltaTime) < wait.seconds ||
                coroutine.wait is WaitUntil until && !until.predicate())
            {
                return;
            }
            Advance(coroutine);
        }

        private static void Advance(Coroutine coroutine)
        {
            coroutine.frame = frame_count;
            coroutine.waited = 0;
            bool more = false;
            Guard(() => more = coroutine.routine.MoveNext());
            if (more)
            {
                coroutine.wait = coroutine.routine.Current;
            }
            else
            {
                coroutines.Remove(coroutine);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>
    /// A load takes effect at the next frame, as in the engine.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            EngineHost.pending_scene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineHost.scene_name };
        }
    }
}
