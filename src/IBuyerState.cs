// One state of a buyer's state machine (MarketNpcBuyer.cur_State).
public interface IBuyerState
{
    BuyState state { get; }

    bool StateChange(ICharacter buyer, float stateLast);

    void Enter(ICharacter buyer);

    void Process(ICharacter buyer);

    void Exit(ICharacter buyer);
}
