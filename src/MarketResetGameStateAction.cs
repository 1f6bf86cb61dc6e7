/*
 * When a game state manager exists, pops the forced tutorial state and turns the HUD back on. The
 * step then completes immediately, and without a manager it only completes.
 */
using UnityEngine;

public class MarketResetGameStateAction : SVProtoActionController
{
    public MarketResetGameStateAction(SVProtoAction data) : base(data) { }

    public override void Start()
    {
        base.Start();

        SVGameStateManager svManager = SVGameStateManager.Instance;
        if (svManager != null)
        {
            var forceState = ForcedQuestFlowState.Instance;
            svManager.PopGameState(forceState as SVGameState);
            GameProtoActions.ToggleHUD(true);
        }

        ForceComplete();
    }
}
