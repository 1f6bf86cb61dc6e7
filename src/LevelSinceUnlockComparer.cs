// SKELETON
public class LevelSinceUnlockComparer
{
}
