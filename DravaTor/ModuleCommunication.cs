/*
 * Holds the single pipe link to the host process and the handler for data arriving on it. The pipe
 * name is fixed when the type initializes. pipeAndProcess stays null until init() runs, and the
 * event handler is attached only when the pipes open.
 */
using System;

namespace DravaTor
{
    class ModuleCommunication
    {
        private static ModuleCommunication _instace = new ModuleCommunication();
        private ModuleEventHandle _moduleEventHandle;
        private PipeAndProcess _pipeAndProcess;
        public string _pipeName;

        public static ModuleCommunication Instance
        {
            get { return ModuleCommunication._instace; }
        }

        public ModuleEventHandle moduleEventHandle
        {
            get { return _moduleEventHandle; }
        }

        public PipeAndProcess pipeAndProcess
        {
            get { return _pipeAndProcess; }
        }

        public string pipeName
        {
            get { return _pipeName; }
        }

        private ModuleCommunication()
        {
            System.Diagnostics.Process DuplicateProcess = System.Diagnostics.Process.GetCurrentProcess();
            Random RandomClass = new Random((int)(DateTime.Now.Ticks % 10000));
            // Ticks, process id and a random number make a repeat name across processes unlikely.
            _pipeName = DateTime.Now.Ticks.ToString() + "_" + DuplicateProcess.Id.ToString() + RandomClass.Next();
        }

        public bool init()
        {
            bool ret = _initPipe();
            if (ret)
            {
                _initEventHandle();
            }
            return ret;
        }

        private bool _initPipe()
        {
            if (_pipeAndProcess == null)
            {
                _pipeAndProcess = new PipeAndProcess();
            }
            // The module parameters get the bare name, while the two pipes are opened with
            // suffixes 1 and 2.
            _pipeAndProcess.ModuleParam.sPipe1 = pipeName;
            _pipeAndProcess.ModuleParam.sPipe2 = pipeName;
            return _pipeAndProcess.initPipe(pipeName + "1", pipeName + "2");
        }

        private void _initEventHandle()
        {
            if (_moduleEventHandle == null)
            {
                _moduleEventHandle = new ModuleEventHandle();
            }
            if (pipeAndProcess != null)
            {
                try
                {
                    // Removing the handler first means calling init() again does not attach it
                    // twice.
                    pipeAndProcess.DataEvent -= _moduleEventHandle.DataEventHandle;
                }
                catch { }
                pipeAndProcess.DataEvent += _moduleEventHandle.DataEventHandle;
            }
        }
    }
}
