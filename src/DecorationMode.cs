public class DecorationMode
{
}
