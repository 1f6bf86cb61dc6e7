using System;
using System.Collections.Generic;
using UnityEngine;

// Runs sequences of SVProtoActions (quest and tutorial scripts) one action after the other, frame by frame.
public class SVActionManager : MonoBehaviour
{
    public static SVActionManager Instance;

    public class Sequence
    {
        public string ownerId;
        public SVProtoAction[] actions;
        public Action onComplete;
        internal int next;
        internal SVProtoActionController current;
        internal readonly List<SVProtoActionController> background = new List<SVProtoActionController>();

        public bool IsComplete { get; internal set; }

        public SVProtoActionController Current
        {
            get { return current; }
        }

        // Runs the sequence again from its first action; the running actions are dropped.
        public void Restart()
        {
            next = 0;
            current = null;
            background.Clear();
        }
    }

    private readonly List<Sequence> _sequences = new List<Sequence>();

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public Sequence Execute(SVProtoAction[] actions, string ownerId)
    {
        var sequence = new Sequence { ownerId = ownerId, actions = actions ?? new SVProtoAction[0] };
        _sequences.Add(sequence);
        Step(sequence);
        return sequence;
    }

    private void Update()
    {
        foreach (Sequence sequence in _sequences.ToArray())
        {
            Step(sequence);
        }
    }

    // The controller class of an action: its actionType, or actionType + "Action".
    public static SVProtoActionController CreateController(SVProtoAction action)
    {
        if (action == null || string.IsNullOrEmpty(action.actionType))
        {
            return null;
        }
        Type type = typeof(SVProtoActionController).Assembly.GetType(action.actionType)
            ?? typeof(SVProtoActionController).Assembly.GetType(action.actionType + "Action");
        if (type == null || !typeof(SVProtoActionController).IsAssignableFrom(type) || type.IsAbstract)
        {
            Debug.LogWarning("SVActionManager: no action class for " + action.actionType);
            return null;
        }
        return (SVProtoActionController)Activator.CreateInstance(type, action);
    }

    private void Step(Sequence sequence)
    {
        if (sequence.IsComplete)
        {
            return;
        }
        for (int i = sequence.background.Count - 1; i >= 0; i--)
        {
            if (Run(sequence.background[i], false))
            {
                sequence.background.RemoveAt(i);
            }
        }
        while (true)
        {
            if (sequence.current == null)
            {
                if (sequence.next >= sequence.actions.Length)
                {
                    break;
                }
                SVProtoAction action = sequence.actions[sequence.next++];
                if (action.expression != null && !action.expression.IsEmpty && !action.expression.EvaluateOrDefault(false))
                {
                    continue;
                }
                SVProtoActionController controller;
                try
                {
                    controller = CreateController(action);
                }
                catch (Exception e)
                {
                    Debug.LogError("SVActionManager: " + action.actionType + " failed to set up: " + e);
                    controller = null;
                }
                if (controller != null)
                {
                    controller.Sequence = sequence;
                }
                if (controller == null || Run(controller, true))
                {
                    continue;
                }
                if (action.nonBlocking)
                {
                    sequence.background.Add(controller);
                    continue;
                }
                sequence.current = controller;
                break;
            }
            if (!Run(sequence.current, false))
            {
                break;
            }
            sequence.current = null;
        }
        if (sequence.current == null && sequence.next >= sequence.actions.Length && sequence.background.Count == 0)
        {
            sequence.IsComplete = true;
            _sequences.Remove(sequence);
            if (sequence.onComplete != null)
            {
                sequence.onComplete();
            }
        }
    }

    // Starts or updates a controller; true when it is complete (a failing action counts as complete).
    private static bool Run(SVProtoActionController controller, bool start)
    {
        try
        {
            if (start)
            {
                controller.MarkStarted();
                controller.Start();
            }
            else if (!controller.IsComplete)
            {
                controller.Update();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("SVActionManager: " + controller.GetType().Name + " failed: " + e);
            controller.ForceComplete();
        }
        return controller.IsComplete;
    }
}
