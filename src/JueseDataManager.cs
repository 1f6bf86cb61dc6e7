public class JueseDataManager
{
}
