// Kind of a hero (ProtoHero.heroType, stored as int in the game data): a knight who explores, or a pet.
public enum HeroType
{
    Knight = 0,
    Dog = 1,
    Cat = 2,
}
