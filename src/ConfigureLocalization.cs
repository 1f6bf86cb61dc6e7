// SKELETON
public class ConfigureLocalization
{
}
