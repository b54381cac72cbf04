/*
 * Starts an external executable and reports its exit through ProcesExitHandle. startupProcess
 * launches the program only when no process is tracked or the tracked one has exited, and it
 * attaches the exit callback only when ProcesExitHandle already has subscribers. That callback
 * calls Dispose, which raises ProcesExitHandle and forgets the process, so later Dispose calls do
 * nothing.
 */
using System;
using System.Diagnostics;

namespace NamePipeCommunication
{
    public class ProcessModule : IDisposable
    {
        public ProcessModule() { }

        private Process _process;
        public EventHandler<Object> ProcesExitHandle;
        public void Dispose()
        {
            if(_process != null)
            {
                ProcesExitHandle?.Invoke(this, null);
                _process = null;
            }
        }
        ~ProcessModule()
        {
            LOG.ERROR(" ~ProcessModule");
            Dispose();
        }
        void ProcessExitEventHandle(Object obj1,Object obj2)
        {
            LOG.LOGINFO("Process exit.path={0}", ModulePath);
            Dispose();
        }
        public string ModulePath = "\\presenter\\presenterModule.exe";
        public bool startupProcess(string path,string param)
        {
            // An empty path falls back to the folder of the executing assembly plus ModulePath; an
            // assembly at X\app\host.dll gives X\app\presenter\presenterModule.exe.
            if (path.Length == 0)
            {
                string p = System.Reflection.Assembly.GetExecutingAssembly().Location;
                int i = p.LastIndexOf('\\');
                path = p.Substring(0, i);
                path += ModulePath;
            }
            LOG.LOGINFO("启动进程:{0}",path);
            try
            {

                // A process that is still running is kept, and the call returns true without
                // starting another.
                if (null == _process || _process.HasExited)
                {
                    _process = Process.Start(path, param);
                    // Exited is raised only while EnableRaisingEvents is set.
                    _process.EnableRaisingEvents = true;
                    if(ProcesExitHandle != null)
                        _process.Exited += new EventHandler(ProcessExitEventHandle);
                }
            }
            catch (Exception ex)
            {
                LOG.ERROR("startupProcess exception:{0}", ex.Message);
                _process = null;
            }
            if(null == _process)
            {
                LOG.ERROR("启动进程失败：{0}", path);
                return false;
            }
            return true;
        }
    }
}
