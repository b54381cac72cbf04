using System;
using System.Windows.Data;

namespace ObtaRa
{
    /// <summary>
    /// Shows a live's start time, seconds since 1970 (UTC) as the platform gives it, as the local date
    /// and time; 0 or a non-int value shows nothing.
    /// </summary>
    public class StartTimeToText : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int seconds && seconds > 0)
            {
                return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime().ToString("yyyy-MM-dd HH:mm");
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
