public class AwardManager
{
}
