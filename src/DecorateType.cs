// Kind of a market decoration; the value is MarketDecorateConf.kind (0 floor, 1 wall, 2 pendant, 3 ornament).
public enum DecorateType
{
    Floor = 0,
    Wall = 1,
    Guajian = 2,
    Baijian = 3,
}
