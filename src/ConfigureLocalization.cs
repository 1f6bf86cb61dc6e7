// Sets up localization at boot: the locale's text file becomes the localization that ZLoc reads.
using System;
using CYRINO.Dravalin.ZLocalization;

public class ConfigureLocalization
{
    public void Execute(string locale, string localizationText, Action onDone)
    {
        ZLocManager.Instance = new ZLocManager(locale, localizationText);
        if (onDone != null)
        {
            onDone();
        }
    }
}
