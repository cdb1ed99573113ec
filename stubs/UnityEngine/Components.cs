// Stand-in for the Unity engine: components and assets that keep plain state (no renderer,
// physics, audio device or animation system), AnimationCurve, WWW over HttpClient, and
// AndroidJavaClass, which calls the static methods of a C# class of the Java class's full name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The active, enabled camera tagged "MainCamera".
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>(false).FirstOrDefault(c => c.isEnabled && c.tag == "MainCamera"); }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
    }

    // What the physics engine hands to OnCollisionEnter: the other object.
    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
    }

    public class ParticleSystem : Component
    {
        public int particleCount { get; private set; }
        /// <summary>
        /// Emit only adds to a count that never falls in this stub; in Unity particleCount is the
        /// number of live particles, which drops as they die.
        /// </summary>
        public void Emit(int count) { particleCount += count; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>The state last asked for with Play (stand-in only).</summary>
        public int playedState { get; private set; } = -1;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
        public void Play(int stateNameHash, int layer, float normalizedTime) { playedState = stateNameHash; }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public WrapMode preWrapMode = WrapMode.Clamp;
        public WrapMode postWrapMode = WrapMode.Clamp;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // Linear between the keys; outside them, as the wrap modes say.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            // Values between keys lie on straight lines in this stub; Unity's curve follows the
            // keys' tangents, so in-between values differ unless the curve is linear.
            float start = keys[0].time, length = keys[keys.Length - 1].time - start;
            WrapMode mode = time < start ? preWrapMode : postWrapMode;
            if (length > 0 && (time < start || time > start + length))
            {
                float t = time - start;
                if (mode == WrapMode.Loop) time = start + (t % length + length) % length;
                else if (mode == WrapMode.PingPong)
                {
                    float p = (t % (2 * length) + 2 * length) % (2 * length);
                    time = start + (p > length ? 2 * length - p : p);
                }
            }
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public class Sprite : Object
    {
        /// <summary>The sprite's size in pixels (stand-in only; a placeholder's is zero).</summary>
        public Vector2 size;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        Material instance;
        /// <summary>
        /// The first read gives a blank Material in this stub; Unity's getter returns a copy of the
        /// renderer's shared material.
        /// </summary>
        public Material material { get { return instance ?? (instance = new Material()); } set { instance = value; } }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>Every clip played with PlayOneShot, in order (stand-in only).</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        /// <summary>
        /// In this stub isPlaying stays true until Stop, even for a clip that is not looped; in
        /// Unity it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    // A real HTTP GET, done when the object is made.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url)
        {
            try
            {
                // The request blocks inside the constructor and isDone is always true; Unity's WWW
                // downloads in the background while a coroutine waits on it.
                using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
                {
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            if (error != null) text = "";
        }

        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
    }

    public class AndroidJavaClass
    {
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Call(methodName, args); }

        object Call(string methodName, object[] args)
        {
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            return method.Invoke(null, args);
        }
    }
}
