public class DailyRandomMissionReward
{
}
