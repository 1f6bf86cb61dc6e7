// SKELETON
public class WelcomeWagonManager
{
}
