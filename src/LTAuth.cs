using System;
using System.Collections.Generic;

// Sign-in hooks of the publisher SDK: the game registers what to do before and after sign-in.
public static class LTAuth
{
    private static readonly List<Action> preAuth = new List<Action>();
    private static readonly List<Action> postAuth = new List<Action>();

    public static void RegisterPreAuthDelegate(Action action)
    {
        if (action != null && !preAuth.Contains(action))
        {
            preAuth.Add(action);
        }
    }

    public static void RegisterPostAuthDelegate(Action action)
    {
        if (action != null && !postAuth.Contains(action))
        {
            postAuth.Add(action);
        }
    }

    public static void RunPreAuth()
    {
        foreach (Action a in preAuth.ToArray())
        {
            a();
        }
    }

    public static void RunPostAuth()
    {
        foreach (Action a in postAuth.ToArray())
        {
            a();
        }
    }
}
