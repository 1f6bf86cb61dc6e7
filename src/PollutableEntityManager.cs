// SKELETON
public class PollutableEntityManager
{
}
