public class Boost
{
}
