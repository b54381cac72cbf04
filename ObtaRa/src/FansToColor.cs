/*
 * Maps an integer level to one of five fixed badge brushes for WPF bindings, clamping the level to
 * 0–30 before picking a band. A null value or a failed cast yields the stock white brush, and
 * conversion runs one way only.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace ObtaRa
{
    public class FansToColor : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// 粉丝牌颜色
        /// </summary>
        private static SolidColorBrush[] brushs = {
            new SolidColorBrush( Color.FromArgb(255,0xbb,0x67,0x0a)  ),
            new SolidColorBrush(Color.FromArgb(255,0x46,0x6c,0x8a)  ),
            new SolidColorBrush(Color.FromArgb(255,0xa8,0x4b,0x1d)  ),
            new SolidColorBrush(Color.FromArgb(255,0xff,0xff,0xff)  ),
            new SolidColorBrush(Color.FromArgb(255,0x66, 0x66, 0x66)  ),
            };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    // The unboxing cast throws for anything but a boxed int, and the catch below
                    // then sends it to the white fallback.
                    int level = (int)value;
                    // Clamping keeps out-of-range levels in the end bands: 45 becomes 30 and picks
                    // index 0, while -2 becomes 0 and falls to index 4.
                    level = Math.Max(0, Math.Min(level, 30));
                    if (level >= 28)
                        return brushs[0];
                    else if (level >= 25)
                        return brushs[1];
                    else if (level >= 22)
                        return brushs[2];
                    else if (level >= 6)
                        return brushs[3];
                    else
                        return brushs[4];
                }
            }
            catch { }

            return Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

}
