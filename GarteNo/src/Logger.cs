/*
 * Wraps a log4net ILog so that callers never get an exception back from formatting or from the
 * level check. Each public level method formats its arguments with string.Format and passes the
 * text to a private helper. The helper checks that the level is enabled, then queues the write on
 * the thread pool. Writes are serialized by locking on the ILog, but each runs as its own task, so
 * their order is not guaranteed.
 */
using log4net;
using System.Threading.Tasks;

namespace GarteNo
{
    public class Logger
    {
        public ILog logger { get; set; }
        /// <summary>
        /// The key goes to LogManager.GetLogger, for example "MainLog" from LogUtility.
        /// </summary>
        public Logger(string key)
        {
            logger = LogManager.GetLogger(key);
        }

        /// <summary>
        /// A format mismatch, such as "{1}" with one argument, throws FormatException, which is
        /// swallowed here, so the message is dropped.
        /// </summary>
        public void Debug(string format, params object[] args)
        {
            try
            {
                _Debug(string.Format(format, args));
            }
            catch
            {

            }
        }
        private void _Debug(string msg)
        {
            try
            {
                // Checking the level first avoids queuing a task for a disabled level.
                if (logger != null && logger.IsDebugEnabled)
                {
                    // The write runs later on a pool thread, so an exception thrown inside it
                    // escapes this catch.
                    Task.Run(() =>
                    {
                        // Locking the shared ILog stops concurrent tasks from writing at once.
                        lock (logger)
                        {
                            logger.Debug(msg);
                        }
                    });
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same format-then-queue pattern as Debug, at Info level.
        /// </summary>
        public void Info(string format, params object[] args)
        {
            try
            {
                _Info(string.Format(format, args));
            }
            catch
            {

            }
            
        }
        private void _Info(string msg)
        {
            try
            {
                if (logger != null && logger.IsInfoEnabled)
                {
                    Task.Run(() =>
                    {
                        lock (logger)
                        {
                            logger.Info(msg);
                        }
                    });
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same pattern at Warn level; a bad format drops the message.
        /// </summary>
        public void Warn(string format, params object[] args)
        {
            try
            {
                _Warn(string.Format(format, args));
            }
            catch
            {

            }
            
        }
        private void _Warn(string msg)
        {
            try
            {
                if (logger != null && logger.IsWarnEnabled)
                {
                    Task.Run(() =>
                    {
                        lock (logger)
                        {
                            logger.Warn(msg);
                        }
                    });
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same pattern at Fatal level; nothing here stops or flushes on a fatal message.
        /// </summary>
        public void Fatal(string format, params object[] args)
        {
            try
            {
                _Fatal(string.Format(format, args));
            }
            catch
            {

            }
            
        }
        private void _Fatal(string msg)
        {
            try
            {
                if (logger != null && logger.IsFatalEnabled)
                {
                    Task.Run(() =>
                    {
                        lock (logger)
                        {
                            logger.Fatal(msg);
                        }
                    });
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same pattern at Error level.
        /// </summary>
        public void Error(string format, params object[] args)
        {
            try
            {
                _Error(string.Format(format, args));
            }
            catch
            {

            }
            
        }
        private void _Error(string msg)
        {
            try
            {
                // Skips the write when logger is null or the Error level is disabled.
                if (logger != null && logger.IsErrorEnabled)
                {
                    Task.Run(() =>
                    {
                        lock (logger)
                        {
                            logger.Error(msg);
                        }
                    });
                }
            }
            catch
            {
            }
        }
    }
}
