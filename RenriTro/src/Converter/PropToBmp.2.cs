/*
 * Turns a bound prop id into a bitmap. It looks up the image address through the shared view model
 * and caches each created BitmapImage by id, so repeat bindings of the same id reuse it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

using RenriTro.ViewModel;

namespace RenriTro.Converter
{
  public class PropToBmp : IValueConverter
  {
    private Dictionary<int, BitmapImage> _dictProp = new Dictionary<int, BitmapImage>();
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        int propId = (int)value;
        if (_dictProp.ContainsKey(propId))
        {
          return _dictProp[propId];
        }
        string strUri = PropSeverViewModel.Instance().GetPropImageUri(propId);
        // An empty or non-absolute address adds no cache entry. The lookup is retried on the next
        // binding and returns null meanwhile.
        if (Uri.IsWellFormedUriString(strUri, UriKind.Absolute))
        {
          _dictProp[propId] = new BitmapImage(new Uri(strUri));
          return _dictProp[propId];
        }
      }
      catch{}
      return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }
  }
}
