public interface IPedestrianState
{
}
