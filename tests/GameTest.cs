// Shared setup: a fresh stand-in host and data folder for each test, the example's level scene, and small scenes.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test object gets a new folder, and xUnit builds one object per test, so tests do not
    /// share saved data.
    /// </summary>
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "imprint-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        // Host state is static, so it is reset both here and in Dispose.
        Host.Reset();
        Directory.CreateDirectory(Data);
        // Saves from the game go into this test's folder.
        Application.persistentDataPath = Data;
    }

    public void Dispose()
    {
        Host.Reset();
        Directory.Delete(Data, true);
    }

    // The example's level "level1" (toggle buttons A, B, C; A and B down win), loaded and past its opening fade.
    protected static void LoadLevel(string backendUrl = "http://127.0.0.1:9/")
    {
        LevelScene.Register(backendUrl);
        Host.LoadScene(LevelScene.Name);
        Host.Frame();
        Host.Run(2f);
    }

    // A scene of the test's own: build creates its objects, then it loads and runs one frame.
    protected static void LoadScene(Action build, string name = "test")
    {
        Host.AddScene(name, build);
        Host.LoadScene(name);
        Host.Frame();
    }

    protected static T Add<T>(string name = null, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    protected static GameObject Find(string name)
    {
        // First throws when no object has the name, so a missing object fails the test here.
        return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().First(t => t.name == name).gameObject;
    }

    protected static bool Played(AudioSource source, string clip)
    {
        return source.played.Any(c => c.name == clip);
    }
}
