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
        // A state without a HUD of its own (the tutorial's forced flow) lies over the current one, whose HUD stays up;
        // one with its own HUD exits the states down to the one whose HUD is up.
        for (int i = _stack.Count - 1; i >= 0 && state.HasOwnHud; i--)
        {
            _stack[i].OnExitState();
            if (_stack[i].HasOwnHud)
            {
                break;
            }
        }
        _stack.Remove(state);
        _stack.Add(state);
        state.OnEnterState();
    }

    // Leaves the state; when it was current, the one below it becomes current again (after the states down to the one
    // whose HUD comes back up, when the state had its own HUD).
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
            int from = _stack.Count - 1;
            while (state.HasOwnHud && from > 0 && !_stack[from].HasOwnHud)
            {
                from--;
            }
            for (int i = Mathf.Max(from, 0); i < _stack.Count; i++)
            {
                _stack[i].OnEnterState();
            }
        }
    }

    public void RemoveStateFromStack(SVGameState state)
    {
        _stack.Remove(state);
    }
}
