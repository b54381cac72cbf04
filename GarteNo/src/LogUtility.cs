/*
 * Configures log4net from config/LogConfig, then hands out two shared Logger instances, keyed
 * MainLog and PresenterLog, created on first access.
 */
using log4net;
using System.IO;

namespace GarteNo
{
    public static class LogUtility
    {
        private static Logger _mainLog;
        private static Logger _presenterLog;

        public static Logger PresenterLog { get => _presenterLog == null ? _presenterLog = new Logger("PresenterLog") : _presenterLog; }
        public static Logger MainLog { get => _mainLog == null ? _mainLog = new Logger("MainLog") : _mainLog; }
        /// <summary>
        /// Runs before either property is first read, so configuration precedes logger creation.
        /// </summary>
        static LogUtility()
        {
            log4net.Config.XmlConfigurator.Configure(new FileInfo("config/LogConfig"));
        }
    } 
} 
