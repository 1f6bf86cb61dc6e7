public class StarterPackPanel
{
}
