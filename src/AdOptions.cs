// How a video ad is asked for: forced, forced with double reward, or forced through Google.
public enum AdOptions
{
    FORCE = 0,
    FORCE_Double = 1,
    FORCE_GOOGLE = 2,
}
