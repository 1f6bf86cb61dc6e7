/*
 * Holds one static flag shared across the app, which starts false.
 */
namespace RalmeBex{
    public class FamilyUtilHelper {
        public static bool socket_con_success_login = false;
    }
}
