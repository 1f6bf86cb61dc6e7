// Topics of the page-visit log.
public enum GameTopic
{
    Farm = 1,
    SuperMarket = 2,
}
