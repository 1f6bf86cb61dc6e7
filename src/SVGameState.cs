// A mode of play (market HUD, visit, move, tutorial flow): shows its HUD (made once by the UI manager) while current
// and holds the gesture listeners.
using System.Collections.Generic;
using UnityEngine;

public abstract class SVGameState : MonoBehaviour
{
    public GameObject HudPrefab;

    protected GameObject _hudInstance;

    private readonly List<IGestureListener> _listeners = new List<IGestureListener>();

    public List<IGestureListener> Listeners
    {
        get { return _listeners; }
    }

    protected virtual GameObject GetHUDPrefab()
    {
        return HudPrefab;
    }

    public bool HasOwnHud
    {
        get { return GetHUDPrefab() != null; }
    }

    public virtual void Setup()
    {
    }

    public virtual void OnEnterState()
    {
        _listeners.Clear();
        Setup();
        GameObject prefab = GetHUDPrefab();
        GameObject hud = prefab != null ? SVUIManager.Instance.ShowHud(prefab) : null;
        if (_hudInstance != null && _hudInstance != hud)
        {
            _hudInstance.SetActive(false);
        }
        _hudInstance = hud;
    }

    public virtual void OnExitState()
    {
        if (_hudInstance != null)
        {
            _hudInstance.SetActive(false);
            _hudInstance = null;
        }
        _listeners.Clear();
    }

    public void AddListener(IGestureListener listener)
    {
        if (listener != null && !_listeners.Contains(listener))
        {
            _listeners.Add(listener);
        }
    }

    public void RemoveListener(IGestureListener listener)
    {
        _listeners.Remove(listener);
    }

    // Offers the gesture to the listeners in order until one takes it.
    public bool HandleGesture(SVGestureEvent gesture)
    {
        foreach (IGestureListener listener in _listeners.ToArray())
        {
            if (listener.HandleGesture(gesture))
            {
                return true;
            }
        }
        return false;
    }
}
