/*
 * Declares P/Invoke entry points into user32 for setting a window's position and z-order, testing
 * its visibility, enumerating top-level windows, and reading window title text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PresenterModel
{

    class User32Function
    {
        /// <summary>
        /// Callback passed to EnumWindows, called once per top-level window; returning false stops
        /// the enumeration.
        /// </summary>
        public delegate bool WNDENUMPROC(IntPtr hWnd, int lParam);

        /// <summary>
        /// SetWindowPos flags: keep the current size / position.
        /// </summary>
        public const int SWP_NOSIZE = 0x0001;
        public const int SWP_NOMOVE = 0x0002;

        /// <summary>
        /// Returns nonzero on success. hwndInsertAfter takes a handle value as int, and wFlags
        /// combines SWP_ flags so size or position can be left unchanged.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetWindowPos")]
        public static extern int SetWindowPos(
                                IntPtr hWnd,                // 窗口句柄
                                int hwndInsertAfter,        // 指定在前的值 
                                int x,                      // X 位置 
                                 int y,                      // Y 位置 
                                 int cx,                     // 宽度 
                                 int cy,                     // 高度
                                 int wFlags                  // 窗口大小和定位选项
                                );

        /// <summary>
        /// Nonzero when the window has the visible style, even if other windows cover it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
        public static extern int IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        public static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, int lParam);


        /// <summary>
        /// The wide-character variant. The StringBuilder capacity must be at least nMaxCount; it
        /// returns the number of characters copied, excluding the terminator, and 0 when there is
        /// no title or on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowTextW")]
        public static extern int GetWindowTextW(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpString, int nMaxCount);
    }
}
