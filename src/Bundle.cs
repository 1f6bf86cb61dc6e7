public class Bundle
{
}
