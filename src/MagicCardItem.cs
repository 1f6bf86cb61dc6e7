public class MagicCardItem
{
}
