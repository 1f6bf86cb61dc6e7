// Stand-in for the UnbiasedTime plug-in: tells the device's real local time (no cheat-proof offset on this machine), or
// the time that a test has set the device's clock to (Offset; a restart of the program keeps it, as a device does).
using System;

public class UnbiasedTime
{
    static UnbiasedTime instance;

    // How far a test has set the device's clock from the real time (only a test sets it).
    public static TimeSpan Offset;

    public static UnbiasedTime Instance
    {
        get { return instance ?? (instance = new UnbiasedTime()); }
    }

    public DateTime Now()
    {
        return DateTime.Now + Offset;
    }
}
