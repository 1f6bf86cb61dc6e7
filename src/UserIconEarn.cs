public class UserIconEarn
{
}
