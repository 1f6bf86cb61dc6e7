public interface IBuyerState
{
}
