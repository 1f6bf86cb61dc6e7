using System;
using System.Globalization;
using System.Text;

namespace CYRINO.Dravalin.ZLocalization
{
    // Numbers and durations written the way the current locale reads them.
    public static class LocaleFormatter
    {
        // style "number": whole number, with group separators unless grouping is off.
        public static string formatNumber(double value, string style = "number", bool grouping = true)
        {
            string format = style == "number" ? (grouping ? "#,0" : "0") : (grouping ? "#,0.##" : "0.##");
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        // Days, hours, minutes (and seconds when showSeconds) that are not zero, units from the "App" package;
        // compact keeps the two largest units only.
        public static string formatDuration(int seconds, bool showSeconds, bool compact = false)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            int[] amounts = { seconds / 86400, seconds / 3600 % 24, seconds / 60 % 60, seconds % 60 };
            string[] units = { "duration_days", "duration_hours", "duration_minutes", "duration_seconds" };
            string[] fallback = { "d", "h", "m", "s" };
            StringBuilder sb = new StringBuilder();
            int shown = 0;
            int last = showSeconds ? 3 : 2;
            for (int i = 0; i <= last; i++)
            {
                if (amounts[i] == 0 || (compact && shown == 2))
                {
                    continue;
                }
                string unit = ZLoc.Exists("App", units[i]) ? ZLoc.T("App", units[i]) : fallback[i];
                sb.Append(shown > 0 && i > 0 ? amounts[i].ToString("00") : amounts[i].ToString()).Append(unit);
                shown++;
            }
            if (shown == 0)
            {
                string unit = ZLoc.Exists("App", units[last]) ? ZLoc.T("App", units[last]) : fallback[last];
                sb.Append('0').Append(unit);
            }
            return sb.ToString();
        }
    }
}
