// Plain stand-in for the Unity engine: only the members that the plugin and the example use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// This is only a null check here, while Unity's Object also counts a destroyed object as
        /// false.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public readonly Transform transform = new Transform();

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs here, unlike Unity's AddComponent.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform
    {
        public Vector3 position;
        /// <summary>
        /// This is a plain settable field here, while in Unity forward is derived from the
        /// rotation.
        /// </summary>
        public Vector3 forward;
    }

    public struct Vector3
    {
        public float x, y, z;

        public static Vector3 operator *(Vector3 v, float d) => new Vector3 { x = v.x * d, y = v.y * d, z = v.z * d };

        public override string ToString() => $"({x}, {y}, {z})";
    }

    // The placeholder bundle holds no assets.
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromStream(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            return new AssetBundle();
        }

        public T LoadAsset<T>(string name) where T : Object => null;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public enum KeyCode
    {
        F2, F3, F4
    }

    public static class Input
    {
        // The keys that the host marks as pressed in this frame.
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }
}

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
    }
}
