/*
 * Turns an integer level into a badge image loaded from a pack URI built from that level, caching
 * each image per level in a static dictionary shared by every converter instance. Null input or
 * any exception returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ObtaRa
{
    /// <summary>
    /// 粉丝牌图表
    /// </summary>
    public class FansToImage : System.Windows.Data.IValueConverter
    {
        private static Dictionary<int, BitmapImage> dictImages = new Dictionary<int, BitmapImage>();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    int level = (int)value;

                    // A cache hit returns the same BitmapImage object, so repeated bindings for
                    // one level do not reload the file.
                    if (dictImages.ContainsKey(level))
                        return dictImages[level];

                    // Level 7, for example, resolves to ic_fans_level_7.png.
                    string uri = $"pack://application:,,,/../Resources/Images/fans/ic_fans_level_{level}.png";
                    if (Uri.IsWellFormedUriString(uri, UriKind.Absolute))
                    {
                        dictImages[level] = new BitmapImage(new Uri(uri));
                        return dictImages[level];
                    }
                }
            }
            catch { }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
