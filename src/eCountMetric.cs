// How a tracked count adds up in the statistics (StatManager.TrackCount's last field).
public enum eCountMetric
{
    COUNT_NORMAL,
}
