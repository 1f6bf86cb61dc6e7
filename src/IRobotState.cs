public interface IRobotState
{
}
