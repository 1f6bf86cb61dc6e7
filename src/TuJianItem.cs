public class TuJianItem
{
}
