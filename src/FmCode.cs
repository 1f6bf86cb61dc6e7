// Request ids of the employee and follow-friend features on the game socket.
public static class FmCode
{
    public const int GetFollowingFriendsList = 657665;
    public const int AddUserAsFriend = 657667;
    public const int AddAddFollowFriend = 657667;
    public const int EmployeeReConnect = 657777;
    public const int EmployeeComplete = 657779;
    public const int EmployeeUnCompleteStar = 657783;
}
