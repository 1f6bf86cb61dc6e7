// A building stage that takes time: construction or land reclaiming, done once its seconds have passed.
public class TimeConstructionStage : ConstructionStage
{
    public enum BuildingType
    {
        Construction,
        Reclaim,
    }

    public BuildingType buildingType = BuildingType.Construction;
    public int DurationSeconds;

    private long _startTime;

    public override void Begin()
    {
        base.Begin();
        _startTime = SVTime.CurrentUnix();
    }

    public long EndTime
    {
        get { return _startTime + DurationSeconds; }
    }

    public override bool IsComplete
    {
        get { return Started && SVTime.CurrentUnix() >= EndTime; }
    }

    public void FinishNow()
    {
        _startTime = SVTime.CurrentUnix() - DurationSeconds;
    }
}
