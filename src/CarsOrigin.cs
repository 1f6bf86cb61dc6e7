public enum CarsOrigin
{
    None,
}
