public class MagicCardContent
{
}
