// One state of the market robot's state machine (MarketNpcRobot.CurState).
public interface IRobotState
{
    void Enter(ICharacter robot);

    void Process(ICharacter robot);

    void Exit(ICharacter robot);
}
