// Sets up localization at boot: the locale and its text file (key/value lines per package) go to ZLoc.
using System;
using CYRINO.Dravalin.ZLocalization;

public class ConfigureLocalization
{
    public void Execute(string locale, string localizationText, Action onDone)
    {
        ZLocManager.Instance.Configure(locale, localizationText);
        if (onDone != null)
        {
            onDone();
        }
    }
}
