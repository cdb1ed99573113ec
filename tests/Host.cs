using System;
using System.IO;
using System.Reflection;
using com.xstargame.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part for the tests: a fresh world, a scene built on sceneLoaded as the engine would
/// build it, and the objects that it holds.
/// </summary>
static class Host
{
    /// <summary>Resets the world, the SDK stand-in and the game's static state of a new start.</summary>
    public static void Reset()
    {
        Engine.Reset();
        U3dPlugin.Reset();
        UnityCallSDK.FinishInitialize = false;
        UnityCallSDK.RefreshBanner = false;
        UnityCallSDK.BannerId = null;
        UnityCallSDK.IsEnabledBanner30 = false;
        UnityCallSDK.IsEnabledBanner60 = false;
    }

    /// <summary>Builds the scene's objects whenever the game loads it, as the engine would.</summary>
    public static void OnLoad(string scene, Action build)
    {
        SceneManager.sceneLoaded += (s, mode) => { if (s.name == scene) build(); };
    }

    /// <summary>Loads the scene that build makes; its scripts wake at the end of the frame.</summary>
    public static void Load(string scene, Action build)
    {
        OnLoad(scene, build);
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    public static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }

    public static RectTransform Panel(string name, Transform parent = null)
    {
        return (RectTransform)Make(name, parent, typeof(RectTransform)).transform;
    }

    /// <summary>The objects kept across scenes: the SDK bridge, SceneChangeManager and SoundManager.</summary>
    public static SoundManager Kept()
    {
        Make("UnityCallSDK", null, typeof(UnityCallSDK));
        Make("SceneChangeManager", null, typeof(SceneChangeManager));
        var sound = Make("SoundManager", null, typeof(SoundManager)).GetComponent<SoundManager>();
        foreach (string clip in new[] { "backgroundMusic", "buttonClickSound", "gameOverSound", "gameWonSound", "explosionSound", "healthSFX", "coinSFX" })
            Set(sound, clip, new AudioClip { name = clip });
        return sound;
    }

    /// <summary>Sets an Inspector field, public or [SerializeField] private.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>What the game logged while the action ran.</summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>The SDK's callback, as the native side delivers it.</summary>
    public static void Sdk(string method, string message)
    {
        GameObject.Find("UnityCallSDK").SendMessage(method, message);
    }
}
