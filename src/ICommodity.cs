public interface ICommodity
{
}
