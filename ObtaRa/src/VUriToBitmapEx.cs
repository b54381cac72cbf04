/*
 * A one-way WPF converter that turns an absolute image URL into a BitmapImage and keeps a disk
 * cache under the roaming application-data folder. Convert maps the URL's path to a cache file
 * name with UriToLocalString and loads that file if it exists. Otherwise it loads from the URL and
 * hooks SaveBitMap, which uses the same mapping on the bitmap's own source URI to write the
 * downloaded image to that cache file. Only JPEG-named images get written, so other formats are
 * fetched again on every conversion. All errors are swallowed and give null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace ObtaRa
{
    public class VUriToBitmapEx : IValueConverter
    {
        /// <summary>
        /// Runs on DownloadCompleted. The sender is the BitmapImage that Convert started from the
        /// remote URL, so the path here matches the one Convert looked for.
        /// </summary>
        private static void SaveBitMap(Object sender, EventArgs e)
        {
            try
            {
                System.Windows.Media.Imaging.BitmapImage bitmap = sender as System.Windows.Media.Imaging.BitmapImage;
                string strPath = VUriToBitmapEx.UriToLocalString(bitmap.UriSource.LocalPath);
                string strLastFour = strPath.Substring(strPath.Length - 4, 4);
                strLastFour = strLastFour.ToLower();
                // The last four characters are compared, so ".jpeg" matches through "jpeg".
                if (strLastFour.CompareTo(".jpg") == 0 || strLastFour.CompareTo("jpeg") == 0
                    || strLastFour.CompareTo(".jpe") == 0)
                {
                    System.Windows.Media.Imaging.JpegBitmapEncoder encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                    encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmap));
                    System.IO.FileStream fs = new System.IO.FileStream(strPath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
                    encoder.Save(fs);
                    fs.Close();
                }
            }
            catch
            {
            }
        }

        //根据Url的地址，获取保存在本地的文件夹地址
        private static string UriToLocalString(string uri)
        {
            string str = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            str += @"\ZenterixPc\Cache";
            if (!System.IO.Directory.Exists(str))
            {
                System.IO.Directory.CreateDirectory(str);
            }
            uri = uri.Replace("/", @"\");
            // Keeps only the last path segment. For example, "/a/b/pic.jpg" becomes "\a\b\pic.jpg"
            // and then "\pic.jpg", which is appended to the cache folder. Different URLs that end
            // in the same file name share one cache file.
            str += uri.Substring(uri.LastIndexOf(@"\"), (uri.Length - uri.LastIndexOf(@"\")));
            return str;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return null;
                }
                string strimgutil = value.ToString();
                if (Uri.IsWellFormedUriString(strimgutil, UriKind.Absolute))
                {
                    System.Windows.Media.Imaging.BitmapImage bitimage = new System.Windows.Media.Imaging.BitmapImage();
                    bitimage.BeginInit();
                    // A null parameter means 0, which decodes at full size. A non-numeric
                    // parameter throws and ends in null.
                    bitimage.DecodePixelWidth = parameter == null ? 0 : int.Parse(parameter.ToString());//设置图片大小
                    Uri imagUri = new Uri(strimgutil);
                    string strTemp = UriToLocalString(imagUri.LocalPath);
                    //先读取缓存
                    if (System.IO.File.Exists(strTemp))
                    {
                        bitimage.UriSource = new Uri(strTemp);
                    }
                    else
                    {
                        bitimage.UriSource = new Uri(strimgutil);
                        // The save handler is attached only on the network path, so an image
                        // loaded from the cache is never rewritten.
                        bitimage.DownloadCompleted += new EventHandler(SaveBitMap);
                    }
                    bitimage.EndInit();
                    return bitimage;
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
