public class RoleConfigData
{
}
