// Stand-in of the Unity engine's objects, components and services: values are kept, nothing is
// drawn or heard, and the host (example/) plays the engine's part of calling the scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            SceneManager.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        // Calls the method of that name, private or not, on each component that has one.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToList())
            {
                MethodInfo method = component.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        public static GameObject Find(string name) => SceneManager.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => SceneManager.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        // A copy, as in the engine: changing the copy leaves the transform where it is.
        public Vector3 position { get; set; }

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        // A direct child by name, active or not.
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public Vector2 position => transform.position;
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    public static class Physics2D
    {
        // Moves each body by its velocity over the step and slows it by its drag. Collisions are
        // not computed: the host reports contacts.
        public static void Simulate(float step)
        {
            foreach (GameObject o in SceneManager.objects.Where(o => o.activeSelf))
            {
                Rigidbody2D body = o.GetComponent<Rigidbody2D>();
                if (body == null)
                    continue;
                o.transform.position += (Vector3)(body.velocity * step);
                body.velocity *= 1 / (1 + body.drag * step);
            }
        }
    }

    public class Collider2D : Component { }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // Pixels per world unit: orthographicSize is half the screen's height in world units.
        float scale => Screen.height / (2 * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * scale + Screen.width / 2f, (p.y - c.y) * scale + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / scale + c.x, (p.y - Screen.height / 2f) / scale + c.y, p.z + c.z);
        }
    }

    public static class Screen
    {
        public static int width = 480;
        public static int height = 800;
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
    }

    public class LineRenderer : Component
    {
        public string sortingLayerName;
        public float startWidth, endWidth;
        public Vector3[] positions = new Vector3[0];
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPositions(Vector3[] newPositions) => positions = (Vector3[])newPositions.Clone();
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class AudioSource : Component
    {
        // Nothing is heard: a sound plays until the host stops it.
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // What is pressed this frame, set by the host and released after the frame.
    public static class Input
    {
        public static bool touchSupported;
        public static Touch touch;
        public static int touchCount;
        public static Vector3 mousePosition;
        public static Vector3 acceleration;
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        // As in the engine, asking for a finger that is not on the screen fails.
        public static Touch GetTouch(int index) => index < touchCount ? touch : throw new ArgumentOutOfRangeException(nameof(index));
        // No stick or keys move an axis on this host.
        public static float GetAxis(string axisName) => 0;
    }

    public class UnityException : Exception { }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds) { }
    }

    public static class Application
    {
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The loaded scene's objects, and the scene asked for, which the host loads at the end of
        // the frame.
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string requested;
        public static void LoadScene(string sceneName) => requested = sceneName;
    }
}
