/*
 * Static logging helpers for five levels (info, debug, warn, fatal, error). Each writes the
 * message to the console, then to GarteNo.LogUtility.PresenterLog at the matching level. Each
 * calls _getFrameLineAndFunction to find, from the stack, the method that called it and the line
 * of that call. When a caller name is found, the formatted text is prefixed with process id,
 * managed thread id, caller name and line; otherwise the raw format and arguments go to the log.
 */
using System;
using System.Diagnostics;

namespace DravaTor
{
    class LOG
    {
        const bool bOutDebug = true;

        /// <summary>
        /// Leaves line and sName untouched when the stack has fewer than two frames, so the caller
        /// keeps its start values.
        /// </summary>
        private static void _getFrameLineAndFunction(ref int line, ref string sName)
        {
            // The true argument asks for file and line data, which GetFileLineNumber needs.
            StackTrace trace = new StackTrace(1, true);
            // Skips this helper's own frame. Frame 1 is the code that called the LOG method.
            // For example, in a stack of caller → LOGINFO →
            // _getFrameLineAndFunction, frame 0 is LOGINFO.
            if (trace.GetFrames().Length > 1)
            {
                // The line number is 0 when no debugging symbols are present.
                line = trace.GetFrame(1).GetFileLineNumber();
                sName = trace.GetFrame(1).GetMethod().Name;
            }
        }

        public static void LOGINFO(string format, params object[] args)
        {
            // Also writes to the console. A format string whose placeholders don't match args
            // throws here.
            Console.WriteLine(format, args);

            // These start values stay in place when no caller frame is found, and the empty name
            // then selects the plain branch below.
            int line = 0;
            string sName = "";
            _getFrameLineAndFunction(ref line, ref sName);
            if (sName.Length > 0)
            {
                string buf = string.Format(format, args);
                GarteNo.LogUtility.PresenterLog.Info("Pid={0},Tid={1}, {2} : {3} ==> {4}", Process.GetCurrentProcess().Id, System.Threading.Thread.CurrentThread.ManagedThreadId, sName, line, buf);
            }
            else
            {
                // Here the log receives format and args as given, with no pid, tid or caller
                // prefix.
                GarteNo.LogUtility.PresenterLog.Info(format, args);
            }
        }
        /// <summary>
        /// Same steps as LOGINFO, logged at Debug level.
        /// </summary>
        public static void DEBUG(string format, params object[] args)
        {
            Console.WriteLine(format, args);

            int line = 0;
            string sName = "";
            _getFrameLineAndFunction(ref line, ref sName);
            if (sName.Length > 0)
            {
                string buf = string.Format(format, args);
                GarteNo.LogUtility.PresenterLog.Debug("Pid={0},Tid={1}, {2} : {3} ==> {4}", Process.GetCurrentProcess().Id, System.Threading.Thread.CurrentThread.ManagedThreadId, sName, line, buf);
            }
            else
            {
                GarteNo.LogUtility.PresenterLog.Debug(format, args);
            }
        }
        /// <summary>
        /// Same steps as LOGINFO, logged at Warn level.
        /// </summary>
        public static void WARN(string format, params object[] args)
        {
            Console.WriteLine(format, args);

            int line = 0;
            string sName = "";
            _getFrameLineAndFunction(ref line, ref sName);
            if (sName.Length > 0)
            {
                string buf = string.Format(format, args);
                GarteNo.LogUtility.PresenterLog.Warn("Pid={0},Tid={1}, {2} : {3} ==> {4}", Process.GetCurrentProcess().Id, System.Threading.Thread.CurrentThread.ManagedThreadId, sName, line, buf);
            }
            else
            {
                GarteNo.LogUtility.PresenterLog.Warn(format, args);
            }
        }
        /// <summary>
        /// Same steps as LOGINFO, logged at Fatal level.
        /// </summary>
        public static void FATAL(string format, params object[] args)
        {
            Console.WriteLine(format, args);

            int line = 0;
            string sName = "";
            _getFrameLineAndFunction(ref line, ref sName);
            if (sName.Length > 0)
            {
                string buf = string.Format(format, args);
                GarteNo.LogUtility.PresenterLog.Fatal("Pid={0},Tid={1}, {2} : {3} ==> {4}", Process.GetCurrentProcess().Id, System.Threading.Thread.CurrentThread.ManagedThreadId, sName, line, buf);
            }
            else
            {
                GarteNo.LogUtility.PresenterLog.Fatal(format, args);
            }
        }
        /// <summary>
        /// Same steps as LOGINFO, logged at Error level.
        /// </summary>
        public static void ERROR(string format, params object[] args)
        {
            Console.WriteLine(format, args);

            int line = 0;
            string sName = "";
            _getFrameLineAndFunction(ref line, ref sName);
            if (sName.Length > 0)
            {
                string buf = string.Format(format, args);
                GarteNo.LogUtility.PresenterLog.Error("Pid={0},Tid={1}, {2} : {3} ==> {4}", Process.GetCurrentProcess().Id, System.Threading.Thread.CurrentThread.ManagedThreadId, sName, line, buf);
            }
            else
            {
                GarteNo.LogUtility.PresenterLog.Error(format, args);
            }
        }
    }
}
