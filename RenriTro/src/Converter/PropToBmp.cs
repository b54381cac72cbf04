/*
 * Value converter that turns a prop id into a BitmapImage loaded from the local image cache.
 * Loaded bitmaps are kept in a static dictionary that every instance of the converter shares, so
 * each id is read from disk only once. The file path comes from
 * PropSeverViewModel.GetPropImageUri, and ResetImage empties the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows;
using System.IO;
using System.Windows.Media.Imaging;
using MiriTix;
using RenriTro.ViewModel;

namespace RenriTro.Converter
{
    /// <summary>
    /// 道具图片显示
    /// </summary>
    public class PropToBmp : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                int Propid = (int)value;
                if (_dictProp.ContainsKey(Propid))
                {
                    return _dictProp[Propid];
                }

                String s = PropSeverViewModel.Instance().GetPropImageUri(Propid);
                // Only a file that already exists is loaded and stored. A missing file, or a value
                // that isn't a boxed int, gives null and stores nothing, so a later binding pass
                // tries again once the download has landed.
                if (File.Exists(s))
                {
                    _dictProp[Propid] = new System.Windows.Media.Imaging.BitmapImage(new Uri(s));
                    return _dictProp[Propid];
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

        /// <summary>Empties the image cache, so the next lookups read the current cache files.</summary>
        public static void ResetImage()
        {
            _dictProp.Clear();
        }

        private static Dictionary<int, BitmapImage> _dictProp = new Dictionary<int, BitmapImage>();
    }
}
