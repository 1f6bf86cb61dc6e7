public class RandomMission
{
}
