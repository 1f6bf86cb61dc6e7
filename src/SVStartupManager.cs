using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Runs the startup initializers of the managers one after another, each after the initializers it
// depends on (named by the type that declares them), and tells how far the startup has got.
public static class SVStartupManager
{
    private class Entry
    {
        public Type Owner;
        public Func<IEnumerator> Run;
        public Type[] After;
        public bool Started;
        public bool Done;
    }

    private static readonly List<Entry> entries = new List<Entry>();
    private static MonoBehaviour host;
    private static bool running;

    public static bool IsComplete { get; private set; }

    // 0..100
    public static float PercentProgress
    {
        get
        {
            if (entries.Count == 0)
            {
                return IsComplete ? 100f : 0f;
            }
            int done = 0;
            foreach (Entry e in entries)
            {
                if (e.Done)
                {
                    done++;
                }
            }
            return done * 100f / entries.Count;
        }
    }

    public static void AddInitializer(Func<IEnumerator> initializer, params Type[] dependsOn)
    {
        if (initializer == null)
        {
            return;
        }
        Entry entry = new Entry { Owner = initializer.Method.DeclaringType, Run = initializer, After = dependsOn ?? new Type[0] };
        entries.Add(entry);
        // Registered after the startup has finished: run it at once.
        if (IsComplete && host != null)
        {
            host.StartCoroutine(RunEntry(entry));
        }
    }

    // Runs every registered initializer; started by the bootstrap on its own object.
    public static IEnumerator Run(MonoBehaviour runner)
    {
        // A run whose host is gone (its scene torn down) is over.
        if (running && host != null)
        {
            yield break;
        }
        running = true;
        host = runner;
        Entry next;
        while ((next = NextReady()) != null)
        {
            yield return runner.StartCoroutine(RunEntry(next));
        }
        IsComplete = true;
        running = false;
    }

    private static Entry NextReady()
    {
        Entry firstWaiting = null;
        foreach (Entry e in entries)
        {
            if (e.Started)
            {
                continue;
            }
            if (firstWaiting == null)
            {
                firstWaiting = e;
            }
            if (DependenciesDone(e))
            {
                return e;
            }
        }
        // Only a dependency cycle is left: break it in registration order.
        return firstWaiting;
    }

    private static bool DependenciesDone(Entry entry)
    {
        foreach (Type type in entry.After)
        {
            foreach (Entry e in entries)
            {
                if (e != entry && e.Owner == type && !e.Done)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private static IEnumerator RunEntry(Entry entry)
    {
        entry.Started = true;
        IEnumerator routine = null;
        try
        {
            routine = entry.Run();
        }
        catch (Exception e)
        {
            Debug.LogError("Startup initializer of " + entry.Owner + " failed: " + e);
        }
        if (routine != null)
        {
            yield return host.StartCoroutine(routine);
        }
        entry.Done = true;
    }
}
