public class AwardNetAssist
{
}
