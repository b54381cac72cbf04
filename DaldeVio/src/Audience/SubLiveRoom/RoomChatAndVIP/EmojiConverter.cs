/*
 * Converts a bound emoji string into a BitmapImage loaded from a pack URI under Resources/Images,
 * for one-way XAML bindings. Loaded images are cached in a static dictionary that all converter
 * instances share, so each distinct value is loaded only once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    class EmojiConverter : IValueConverter
    {
        /// <summary>
        /// Keyed by the raw value string, before the brace is stripped.
        /// </summary>
        private static Dictionary<string, BitmapImage> _vDictEmoji = new Dictionary<string,BitmapImage>();

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value == null)
                    return null;

                if (_vDictEmoji.ContainsKey(value.ToString()))
                    return _vDictEmoji[value.ToString()];

                string vFileName = value.ToString();
                // Only the brace is removed, so a value of "{7" yields emoji7.png. A value that
                // fails the URI check is not cached and is tried again on the next call, and any
                // exception returns null.
                vFileName = vFileName.Replace("{", "");
                string sURl = "pack://application:,,,/../Resources/Images/emoji" + vFileName + ".png";
                if (Uri.IsWellFormedUriString(sURl, UriKind.RelativeOrAbsolute))
                {                    
                    _vDictEmoji[value.ToString()] = new BitmapImage(new Uri(sURl));
                    return _vDictEmoji[value.ToString()]; ;
                }                
            }
            catch
            {
            }
            return null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
