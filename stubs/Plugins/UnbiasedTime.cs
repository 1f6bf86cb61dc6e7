// Stand-in for the UnbiasedTime plug-in: tells the device's real local time (no cheat-proof offset on this machine).
using System;

public class UnbiasedTime
{
    static UnbiasedTime instance;

    public static UnbiasedTime Instance
    {
        get { return instance ?? (instance = new UnbiasedTime()); }
    }

    public DateTime Now()
    {
        return DateTime.Now;
    }
}
