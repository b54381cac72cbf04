/*
 * Shares which user is logged in between processes on the same machine, using a named 1024-byte
 * memory-mapped region, so that one process can see that another has logged in as the same user. A
 * single shared instance opens the region and keeps a local copy of the record.
 * WriteDataToSharedFile writes the user id and the current process id at offset 0, and
 * ReadDataFromSharedFile reloads the local copy from there. After StartCheck, a timer rereads the
 * record every five seconds. If the same uid was written by another process, it notifies the login
 * server and stops checking.
 */
using System;
using GarteNo;
using VelraNor;
using System.IO.MemoryMappedFiles;
using System.Timers;
using System.Diagnostics;

namespace VelraNor.LoginMemMappedFile
{
    public class LoginMemoryMappedFile
    {
        /// <summary>
        /// Created on the first call to Instance() and then returned to every caller.
        /// </summary>
        static private LoginMemoryMappedFile _instance = null;
        MemoryMappedFile LoginMapFile;
        MemoryMappedViewAccessor Accessor;

        /// <summary>
        /// Capacity passed to CreateOrOpen; the record read and written at offset 0 has to fit
        /// inside it.
        /// </summary>
        const int FileSize = 1024;
        /// <summary>
        /// Local copy of the shared record; it changes only when a read or write runs.
        /// </summary>
        SharedData LoginData;
        Timer CheckTimer;

        /// <summary>
        /// Taken once at construction and compared with the process id stored in the record.
        /// </summary>
        int CurPId;

        static public LoginMemoryMappedFile Instance()
        {
            if (_instance == null)
            {
                _instance = new LoginMemoryMappedFile();
            }
            return _instance;
        }

        private LoginMemoryMappedFile()
        {
            try
            {
                // The first process to run this creates the region under the name, and later
                // processes open the same region.
                LoginMapFile = MemoryMappedFile.CreateOrOpen(@"DaldeVioLoginMapFile", FileSize);
                Accessor = LoginMapFile.CreateViewAccessor();

                CurPId = Process.GetCurrentProcess().Id;
                this.CheckTimer = new Timer();
                // Interval is in milliseconds, so the check runs every 5 seconds; the timer stays
                // stopped until StartCheck.
                this.CheckTimer.Interval = 5000;
                this.CheckTimer.Elapsed += this.CheckTimer_Elapsed;

                LogUtility.MainLog.Info(@"LoginMemoryMappedFile.LoginMemoryMappedFile Created");
            }
            catch (Exception)
            {

            }
        }

        void CheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Skips the check until this process has logged in with a positive uid, because
                // there is nothing to compare yet.
                if (false == LoginServer.Server.bLoginSucceed || LoginServer.Server.lUid <= 0)
                {
                    return;
                }

                ReadDataFromSharedFile();
                // For example, if this process has pid 100 and uid 42, a record of pid 200 with
                // uid 42 triggers the notification, but pid 200 with uid 7 does not.
                if (LoginData.LoginProcessId != CurPId 
                    && (long)LoginData.LoginingUid == LoginServer.Server.lUid)
                {
                    LoginServer.Server.NotifyLoginOutByOtherProcess();
                    this.CheckTimer.Stop();
                }
            }
            catch (Exception)
            {

            }
        }

        public void WriteDataToSharedFile(ulong LoginUid)
        {
            try
            {
                if (LoginUid < 0)
                {
                    LogUtility.MainLog.Error(@"LoginMemoryMappedFile.WriteDataToSharedFile Return");
                    return;
                }

                // Reopens the region if construction failed to open it.
                if (LoginMapFile == null || Accessor == null)
                {
                    LoginMapFile = MemoryMappedFile.CreateOrOpen(@"DaldeVioLoginMapFile", FileSize);
                    Accessor = LoginMapFile.CreateViewAccessor();
                }

                LoginData.LoginingUid = LoginUid;
                LoginData.LoginProcessId = Process.GetCurrentProcess().Id;
                Accessor.Write(0, ref LoginData);

                string strLog = string.Format("LoginMemoryMappedFile.LoginMemoryMappedFile {0}", LoginUid);
                LogUtility.MainLog.Info(strLog);
            }
            catch (Exception e)
            {
                string strLog = string.Format("WriteDataToSharedFile Exception, {0}", e.Message);
                LogUtility.MainLog.Fatal(strLog);
            }
        }

        public void ReadDataFromSharedFile()
        {
            try
            {
                if (LoginMapFile == null || Accessor == null)
                {
                    LoginMapFile = MemoryMappedFile.CreateOrOpen(@"DaldeVioLoginMapFile", FileSize);
                    Accessor = LoginMapFile.CreateViewAccessor();
                }

                Accessor.Read(0, out LoginData);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns the cached uid without reading the region, so call ReadDataFromSharedFile first
        /// to get the current value.
        /// </summary>
        public ulong GetLoginUid()
        {
            try
            {
                return LoginData.LoginingUid;                
            }
            catch (Exception)
            {
            }

            return 0;
        }

        public void StartCheck()
        {
            try
            {
                // The timer is null if the constructor threw before creating it.
                if (CheckTimer == null)
                {
                    return;
                }

                if (false == CheckTimer.Enabled)
                {
                    CheckTimer.Start();
                }
            }
            catch (Exception)
            {

            }
        }

        public void StopCheck()
        {
            try
            {
                if (CheckTimer == null)
                {
                    return;
                }

                if (CheckTimer.Enabled)
                {
                    CheckTimer.Stop();
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
