// The in-app purchase bonus running now: the share of extra cash every cash pack gives, from the game
// setting "IAPBonusPercent" (percent; none when the setting is absent).
public static class IAPManager
{
    public static float GetCurrentBonusPercent()
    {
        ProtoSetting setting = SVProtoDatabase.GetDataByTypeAndId<ProtoSetting>("IAPBonusPercent");
        return setting == null ? 0f : (int)setting / 100f;
    }
}
