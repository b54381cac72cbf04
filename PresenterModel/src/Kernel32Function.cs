using System.Runtime.InteropServices;

namespace PresenterModel
{
    /// <summary>
    /// Raw kernel32 imports.
    /// </summary>
    class Kernel32Function
    {
        /// <summary>
        /// Reads one value of an ini file as bytes (ANSI entry point, so UTF-8 bytes pass through
        /// unchanged); returns the number of bytes copied, without the terminating zero.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileStringA")]
        public static extern int GetPrivateProfileString(byte[] section, byte[] key, byte[] def, byte[] retVal, int size, string filePath);
    }
}
