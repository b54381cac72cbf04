/*
 * Builds paths to ini files under the user's roaming application-data folder and reads single
 * string values from them with GetPrivateProfileString.
 */
using System;
using System.IO;
using System.Text;

namespace PresenterModel
{
    class ZenterixLiveAppDataHelper
    {
        /// <summary>
        /// Begins with a backslash because GetFolderPath returns the folder without a trailing
        /// separator.
        /// </summary>
        private static string kZenterixUserIniPath = @"\duowan\yy\business\yygamelive";
        public static String GetZenterixIniFilePath(String IniFileName)
        {
            String mPathFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + kZenterixUserIniPath + "\\" + IniFileName;
            return mPathFileName;
        }
        /// <summary>
        /// Returns "" when the file does not exist or the key is missing, since the default passed
        /// is empty. Section, key and default are passed as NUL-terminated UTF-8 bytes. At most 255
        /// bytes are read; the returned count i bounds the UTF-8 decode, and the result is trimmed.
        /// </summary>
        public static String GetIniFileValue(String Section, String Key, String IniFileName)
        {
            String mPathFileName = GetZenterixIniFilePath(IniFileName);
            if (!File.Exists(mPathFileName))
            {
                return "";
            }

            byte[] temp = new byte[255];
            int i = Kernel32Function.GetPrivateProfileString(Encoding.UTF8.GetBytes(Section + "\0"), Encoding.UTF8.GetBytes(Key + "\0"), Encoding.UTF8.GetBytes("\0"), temp, 255, mPathFileName);
            return Encoding.UTF8.GetString(temp, 0, i).Trim();
        }
    }
}
