// What one level of a character costs (JueseDataManager.getJueseData): the level-up price and the three
// farm items it also asks for, with the texts of the level.
public class JueseCurrency
{
    public int level;
    public string costID = string.Empty;
    public int costValue;
    public string item1ID = string.Empty;
    public int item1Cost;
    public string item2ID = string.Empty;
    public int item2Cost;
    public string item3ID = string.Empty;
    public int item3Cost;
    public string desc1 = string.Empty;
    public string desc2 = string.Empty;
}
