/*
 * WPF value converter for a prop item's visibility. A bound value whose text is exactly "12"
 * collapses the element. Null, any other value, or a ToString that throws leaves it visible.
 * ConvertBack returns null, so the binding only works one way.
 */
using System;
using System.Windows.Data;
using System.Windows;
using MiriTix;
using RenriTro.ViewModel;

namespace RenriTro.Converter
{
    /// <summary>
    /// 道具显示
    /// </summary>
    public class PropIdToVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return System.Windows.Visibility.Visible;
                }

                if (value.ToString() == "12")
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
            catch { }

            return System.Windows.Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
