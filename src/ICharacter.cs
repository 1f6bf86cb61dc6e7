public interface ICharacter
{
}
