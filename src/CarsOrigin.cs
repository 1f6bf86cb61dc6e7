// Where the car list of MarketCarsPanel comes from: the car store or the player's own storage.
public enum CarsOrigin
{
    Store,
    Storage,
}
