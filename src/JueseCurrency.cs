public class JueseCurrency
{
}
