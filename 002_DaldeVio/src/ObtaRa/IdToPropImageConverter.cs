/*
 * Turns a prop id from a binding into a BitmapImage and keeps one image per id, so later
 * conversions of that id reuse it. The URI comes from PropDataViewModel. An id whose URI is not an
 * absolute, well-formed URI yields null and is not cached, so it is looked up again next time.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
// The older client's view models: this converter is compiled into Zenterix.exe with them.
using ViewModel = Zenterix.ViewModel;

namespace ObtaRa
{
    public class IdToPropImageConverter:IValueConverter
    {
        /// <summary>
        /// Grows by one entry for each distinct id with a valid URI. Entries are never removed
        /// here.
        /// </summary>
        private Dictionary<int, BitmapImage> _dictProp = new Dictionary<int, BitmapImage>();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be a boxed int; null or any other type throws at this cast.
            var id = (int)value;
            if (_dictProp.ContainsKey(id))
            {
                return _dictProp[id];
            }
            var imagePath = ViewModel.PropDataViewModel.Instance().GetPropImageUri(id);
            if (Uri.IsWellFormedUriString(imagePath, UriKind.Absolute))
            {
                _dictProp[id] = new BitmapImage(new Uri(imagePath));
                return _dictProp[id];
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way; converting back always throws.
            throw new NotSupportedException();
        }
    }
}
