// Stand-in for the Unity engine: a plain stand-in that lets the plug-in's code run outside the
// game. It holds only the types and members that the plug-in calls. The asset bundle reads a plain
// text outline in place of a bundle built by Unity (see AssetBundle below).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// True when the object is not null, as Unity's own check is.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public Transform transform;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Like Unity, this runs the new component's Awake before it returns. An exception thrown
        /// by Awake reaches the caller unwrapped.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            componentType.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The object's own components come first, then those of its children, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }

        /// <summary>
        /// Finds a child by its name, or a descendant by a path of names such as "a/b/c"; null when
        /// there is none.
        /// </summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string childName in path.Split('/'))
            {
                found = found.children.FirstOrDefault(child => child.gameObject.name == childName);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }
    }

    public class Animator : Component
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture };
        }
    }

    public enum FilterMode
    {
        Point
    }

    public class Texture2D : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public FilterMode filterMode;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class ImageConversion
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>
        /// Sizes the texture to the width and height in the PNG's IHDR chunk. Bytes that are not a
        /// PNG leave the texture as it was and give false.
        /// </summary>
        public static bool LoadImage(Texture2D tex, byte[] data)
        {
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(PngSignature) || Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
            {
                return false;
            }
            tex.width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            tex.height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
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
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public struct LayerMask
    {
        private static readonly string[] LayerNames = { "Default", "TransparentFX", "Ignore Raycast", "Water", "UI", "CardOffscreen", "CardOffscreenEmission" };

        /// <summary>
        /// The layer's index, or -1 for a name that is not a layer.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(LayerNames, layerName);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static float value => (float)generator.NextDouble();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }
    }

    public class AudioClip : Object
    {
    }

    public class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// A real bundle is a binary file built by Unity. This stand-in reads a text outline instead:
    /// each prefab's name stands at the left margin, and its children follow, indented two spaces a
    /// level, each child's name followed by the names of its components. A sprite renderer shows a
    /// blank placeholder sprite. As in Unity, the bundle reads its stream when assets are loaded,
    /// so the stream has to stay open while the bundle is in use.
    /// </summary>
    public class AssetBundle : Object
    {
        private Stream stream;
        private Dictionary<string, GameObject> prefabs;

        public static AssetBundle LoadFromStream(Stream stream)
        {
            return new AssetBundle { stream = stream };
        }

        private Dictionary<string, GameObject> ReadPrefabs()
        {
            Dictionary<string, GameObject> read = new Dictionary<string, GameObject>();
            List<Transform> openParents = new List<Transform>();
            stream.Position = 0;
            using (StreamReader reader = new StreamReader(stream, leaveOpen: true))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                    string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    GameObject obj = new GameObject(words[0]);
                    foreach (string componentName in words.Skip(1))
                    {
                        Component component = obj.AddComponent(typeof(AssetBundle).Assembly.GetType("UnityEngine." + componentName, true));
                        if (component is SpriteRenderer renderer)
                        {
                            renderer.sprite = new Sprite { name = obj.name };
                        }
                    }
                    if (depth == 0)
                    {
                        read[obj.name] = obj;
                    }
                    else
                    {
                        obj.transform.parent = openParents[depth - 1];
                    }
                    openParents.RemoveRange(depth, openParents.Count - depth);
                    openParents.Add(obj.transform);
                }
            }
            return read;
        }

        /// <summary>
        /// The same prefab for the same name every time; null for a name the bundle lacks.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            prefabs = prefabs ?? ReadPrefabs();
            return prefabs.TryGetValue(name, out GameObject prefab) ? prefab as T : null;
        }
    }
}
