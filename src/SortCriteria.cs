public class SortCriteria
{
}
