public class Pending
{
}
