/*
 * Opens the dump file, fills the exception record for the calling thread, and lets dbghelp write
 * through the open file handle; any managed failure turns into false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace DaldeVio
{
    /// <summary>
    /// Writes a crash dump of this process through dbghelp's MiniDumpWriteDump (App's crash handlers).
    /// </summary>
    public static class MiniDump
    {
        /// <summary>
        /// Zero is dbghelp's smallest dump type: thread stacks and module lists, without heap
        /// memory.
        /// </summary>
        public enum Option : uint
        {
            Normal = 0x00000000,
        }

        /// <summary>
        /// The field order and the 4-byte packing must match dbghelp's native exception-information
        /// struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct MiniDumpExceptionInformation
        {
            public uint ThreadId;
            public IntPtr ExceptionPointers;
            public int ClientPointers;
        }

        [DllImport("dbghelp.dll", SetLastError = true)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, SafeHandle hFile, uint dumpType,
            ref MiniDumpExceptionInformation expParam, IntPtr userStreamParam, IntPtr callbackParam);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        /// <summary>False when no dump was written (no dbghelp, a bad path): the crash handlers go on to the repair tool.</summary>
        public static bool TryDump(string dmpPath, Option dumpType)
        {
            try
            {
                // FileMode.Create replaces an existing file; the stream stays open until dbghelp
                // returns, then the using block closes it.
                using (FileStream stream = new FileStream(dmpPath, FileMode.Create))
                {
                    Process process = Process.GetCurrentProcess();
                    // A set ClientPointers means ExceptionPointers is an address in the dumped
                    // process, which here is this process.
                    MiniDumpExceptionInformation info = new MiniDumpExceptionInformation
                    {
                        ThreadId = GetCurrentThreadId(),
                        ExceptionPointers = Marshal.GetExceptionPointers(),
                        ClientPointers = 1,
                    };
                    return MiniDumpWriteDump(process.Handle, (uint)process.Id, stream.SafeFileHandle, (uint)dumpType,
                        ref info, IntPtr.Zero, IntPtr.Zero);
                }
            }
            catch
            {
                // A missing dbghelp.dll, a bad path or an access error all end here.
                return false;
            }
        }
    }
}
