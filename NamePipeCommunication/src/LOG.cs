/*
 * Writes each log message to the console and to GarteNo.LogUtility.PresenterLog at one of five
 * levels: info, debug, warn, fatal or error. The five level methods follow the same steps: they
 * echo the message to the console, then ask _getFrameLineAndFunction for the method name and line
 * of their caller through a stack trace. When a name is found, the message is prefixed with the
 * process id, managed thread id, method name and line; otherwise the raw format and arguments go
 * to the log. Apart from one constant, no state is shared.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace NamePipeCommunication
{
    class LOG
    {
        private const bool bOutDebug = true;
        /// <summary>
        /// Skipping one frame drops this helper itself, so frame 0 is the level method and frame 1
        /// is its caller; with fewer than two frames, line and sName keep what the caller passed
        /// in.
        /// </summary>
        private static void _getFrameLineAndFunction(ref int line, ref string sName)
        {
            StackTrace st = new StackTrace(1, true);
            if (st.GetFrames().Length > 1)
            {
                // GetFileLineNumber gives 0 when no debug symbols are available, so the logged
                // line may be 0.
                line = st.GetFrame(1).GetFileLineNumber();
                sName = st.GetFrame(1).GetMethod().Name;
            }
        }

        public static void LOGINFO(string format, params object[] args)
        {

            Console.WriteLine(format, args);
            int iLine = 0;
            string sFunctionName = "";
            _getFrameLineAndFunction(ref iLine, ref sFunctionName);
            // An empty name means the stack was too short, and the message goes out without the
            // prefix.
            if (sFunctionName.Length > 0)
            {
                string strMsg = string.Format(format, args);
                GarteNo.LogUtility.PresenterLog.Info("Pid={0},Tid={1}, {2} : {3} ==> {4}", Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId, sFunctionName, iLine, strMsg);
            }
            else
            {
                GarteNo.LogUtility.PresenterLog.Info(format, args);
            }
        }
        /// <summary>
        /// Same steps as LOGINFO, at Debug level.
        /// </summary>
        public static void DEBUG(string format, params object[] args)
        {
            Console.WriteLine(format, args);
            int iLine = 0;
            string sFunctionName = "";
            _getFrameLineAndFunction(ref iLine, ref sFunctionName);
            if (sFunctionName.Length > 0)
            {
                string strMsg = string.Format(format, args);
                GarteNo.LogUtility.PresenterLog.Debug("Pid={0},Tid={1}, {2} : {3} ==> {4}", Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId, sFunctionName, iLine, strMsg);
            }
            else
            {
                GarteNo.LogUtility.PresenterLog.Debug(format, args);
            }
        }
        /// <summary>
        /// Same steps as LOGINFO, at Warn level.
        /// </summary>
        public static void WARN(string format, params object[] args)
        {
            Console.WriteLine(format, args);
            int iLine = 0;
            string sFunctionName = "";
            _getFrameLineAndFunction(ref iLine, ref sFunctionName);
            if (sFunctionName.Length > 0)
            {
                string strMsg = string.Format(format, args);
                GarteNo.LogUtility.PresenterLog.Warn("Pid={0},Tid={1}, {2} : {3} ==> {4}", Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId, sFunctionName, iLine, strMsg);
            }
            else
            {
                GarteNo.LogUtility.PresenterLog.Warn(format, args);
            }
        }
        /// <summary>
        /// Same steps as LOGINFO, at Fatal level.
        /// </summary>
        public static void FATAL(string format, params object[] args)
        {
            Console.WriteLine(format, args);
            int iLine = 0;
            string sFunctionName = "";
            _getFrameLineAndFunction(ref iLine, ref sFunctionName);
            if (sFunctionName.Length > 0)
            {
                string strMsg = string.Format(format, args);
                GarteNo.LogUtility.PresenterLog.Fatal("Pid={0},Tid={1}, {2} : {3} ==> {4}", Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId, sFunctionName, iLine, strMsg);
            }
            else
            {
                GarteNo.LogUtility.PresenterLog.Fatal(format, args);
            }
        }
        /// <summary>
        /// Same steps as LOGINFO, at Error level.
        /// </summary>
        public static void ERROR(string format, params object[] args)
        {
            Console.WriteLine(format, args);
            int iLine = 0;
            string sFunctionName = "";
            _getFrameLineAndFunction(ref iLine, ref sFunctionName);
            if (sFunctionName.Length > 0)
            {
                string strMsg = string.Format(format, args);
                GarteNo.LogUtility.PresenterLog.Error("Pid={0},Tid={1}, {2} : {3} ==> {4}", Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId, sFunctionName, iLine, strMsg);
            }
            else
            {
                GarteNo.LogUtility.PresenterLog.Error(format, args);
            }
        }
    }
}
