/*
 * Value converter that maps a prop id to a fixed tooltip text through a switch over six ids. Any
 * other id gives an empty string. ConvertBack returns null, so the binding only works one way.
 */
using System;
using System.Windows.Data;
using System.Windows;
using MiriTix;
using RenriTro.ViewModel;

namespace RenriTro.Converter
{
    /// <summary>
    /// 道具提示显示
    /// </summary>
    public class PropToTip : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Set before the try so the catch path still returns it. When the value isn't a boxed
            // int, the cast throws and is swallowed, and the binding gets an empty string rather
            // than null.
            string result = "";
            try
            {
                int Propid = (int)value;
                switch (Propid)
                {
                    case 10: //十全十美
                        result = "十全十美";
                        break;
                    case 30: //想你
                        result = "想你";
                        break;
                    case 66: //一切顺利
                        result = "一切顺利";
                        break;
                    case 188: //要抱抱
                        result = "要抱抱";
                        break;
                    case 520: //我爱你
                        result = "我爱你";
                        break;
                    case 1314: //一生一世
                        result = "一生一世";
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
