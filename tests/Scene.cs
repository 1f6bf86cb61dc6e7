using System;
using System.IO;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from an empty stand-in engine with its own save folder.
public abstract class Scene : IDisposable
{
    protected Scene()
    {
        EngineLoop.Reset();
        Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
    }

    // A component as a scene would hold it: its serialized fields filled, then brought to life.
    protected static T Spawn<T>(string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        return go.AddComponent<T>();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
    }
}
