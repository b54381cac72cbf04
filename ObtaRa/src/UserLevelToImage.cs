/*
 * A one-way WPF converter that maps a numeric user level to a level badge image taken from the
 * application's pack resources. Levels above 40 are clamped to 40. Each bitmap is built once and
 * kept in a static cache shared by every converter instance. Any failure, including a value that
 * cannot be turned into an integer, returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace ObtaRa
{
    public class UserLevelToImage : IValueConverter
    {
        /// <summary>
        /// Keyed by the clamped level, so 41 and 99 share one entry. Entries are never removed.
        /// </summary>
        private static Dictionary<int, System.Windows.Media.Imaging.BitmapImage> dictImages = new Dictionary<int, System.Windows.Media.Imaging.BitmapImage>();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return null;
                }
                // A value that is not numeric throws here. The empty catch below turns that into a
                // null result.
                int intValue = System.Convert.ToInt32(value);
                //直接超过40级的，使用40级的图片
                if (intValue > 40)
                {
                    intValue = 40;
                }
                if (dictImages.ContainsKey(intValue))
                {
                    return dictImages[intValue];
                }

                // For example, level 7 gives "…/UserNewLevel/userlevel7.png".
                var strPic = string.Format("pack://application:,,,/../Resources/Images/UserNewLevel/userlevel{0}.png", intValue);
                if (Uri.IsWellFormedUriString(strPic, UriKind.Absolute))
                {
                    // The cache is filled only when the URI check passes. Otherwise the call
                    // returns null and builds the URI again on the next call.
                    dictImages.Add(intValue, new System.Windows.Media.Imaging.BitmapImage(new System.Uri(strPic, UriKind.Absolute)));
                    return dictImages[intValue];
                }
            }
            catch
            {
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
