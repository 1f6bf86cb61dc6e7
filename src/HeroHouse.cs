public class HeroHouse
{
}
