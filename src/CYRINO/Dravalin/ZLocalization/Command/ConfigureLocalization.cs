using System;

namespace CYRINO.Dravalin.ZLocalization.Command
{
    // Boot command: makes the text of a locale file the current localisation.
    public class ConfigureLocalization
    {
        public void Execute(string locale, string text, Action onComplete)
        {
            ZLocManager.Instance = new ZLocManager(locale, text);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
