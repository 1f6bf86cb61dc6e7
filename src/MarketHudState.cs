/*
 * A game state for the market HUD that publishes itself through a static Instance while it exists.
 * On entering the state it lets GUI touches pass through and registers the SuperMarket singleton
 * as a gesture listener. The AddListener and RemoveListener wrappers only forward to the base
 * state.
 */
using UnityEngine;
using LTComm;

public class MarketHudState : SVGameState
{
   
    public static MarketHudState Instance;
    private bool _needsHudTween = false;

    void Awake()
    {
        Instance = this;
    }

   

    protected override GameObject GetHUDPrefab() { return HudPrefab; }  


    void OnDestroy()
    {
        Instance = null; 
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
      
        _needsHudTween = true;
        if (SVTouchManager.Instance != null)
        {
            SVTouchManager.Instance.guiTouchSwallow = false;
        }
        Setup();
    }

    public override void OnExitState()
    {
        base.OnExitState();
    }


    public override void Setup()
    {
        // Removing before adding keeps the listener registered once even when the state is entered
        // again.
        RemoveListener(SuperMarket.Instance);
        // Mouse gestures
        if (SuperMarket.Instance != null)
            AddListener(SuperMarket.Instance);
    }

   

    public void Update()
    {
    }



    public void RemoveListener(IGestureListener listener)
    {
        base.RemoveListener(listener);
    }

    public void AddListener(IGestureListener listener)
    {
        base.AddListener(listener);
    }




}
