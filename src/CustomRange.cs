public class CustomRange
{
}
