// The stack of game states: the top one is current; pushing and popping enter and exit them.
using System.Collections.Generic;
using UnityEngine;

public class SVGameStateManager : LTComm.UnitySingleton<SVGameStateManager>
{
    private readonly List<SVGameState> _stack = new List<SVGameState>();

    protected override void Awake()
    {
        if (!KeepOnlyOne())
        {
            return;
        }
    }

    public SVGameState CurrentState()
    {
        return _stack.Count == 0 ? null : _stack[_stack.Count - 1];
    }

    public void PushGameState(SVGameState state)
    {
        if (state == null)
        {
            return;
        }
        SVGameState current = CurrentState();
        if (current == state)
        {
            return;
        }
        // A state without a HUD of its own (the tutorial's forced flow) lies over the current one, whose HUD stays up.
        if (current != null && state.HasOwnHud)
        {
            current.OnExitState();
        }
        _stack.Remove(state);
        _stack.Add(state);
        state.OnEnterState();
    }

    // Leaves the state; when it was current, the one below it becomes current again.
    public void PopGameState(SVGameState state)
    {
        if (state == null || !_stack.Contains(state))
        {
            return;
        }
        bool wasCurrent = CurrentState() == state;
        _stack.Remove(state);
        if (wasCurrent)
        {
            state.OnExitState();
            SVGameState current = CurrentState();
            if (current != null)
            {
                current.OnEnterState();
            }
        }
    }

    public void RemoveStateFromStack(SVGameState state)
    {
        _stack.Remove(state);
    }
}
