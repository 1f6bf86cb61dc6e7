// One state of a pedestrian's state machine (MarketNpcPedestrain.cur_State).
public interface IPedestrianState
{
    bool canStateChange { get; set; }

    void Enter(ICharacter pedestrian);

    void Process(ICharacter pedestrian);

    void Exit(ICharacter pedestrian);
}
