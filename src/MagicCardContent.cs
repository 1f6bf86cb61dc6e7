using System.Collections.Generic;

// One magic card round (config MagicCards>0>MagicCard): the nine cards in the order they are turned.
public class MagicCardContent
{
    public int id;
    public List<MagicCardItem> MagicCard = new List<MagicCardItem>();
}
