/*
 * Starts a live session for an outside caller. StartQcLiveAsync starts IPC of HUMAN_TYPE, then
 * readyQcLiveAsync checks live permission through PresenterViewModel and sends signal 2 to Back.
 * Signal 0 follows only if that check passed. Both signals carry an empty payload and a 1000
 * timeout.
 */
using IPCCommnunicateNameSpace;
using System;
using System.Threading.Tasks;
using ZENTERIX;

namespace PresenterModel
{
    class PresenterFunction
    {
        static async Task<bool> readyQcLiveAsync()//必须
        {
            ModuleCommunicateInterface.LOG_INFO("");
            if(!await PresenterViewModel.Instance().getQcAuthAsync())//通知开播权限
            {
                ModuleCommunicateInterface.LOG_ERROR("QcAuthAsync = false");
                return false;
            }
            // The result of signal 2 is not checked, so readiness depends only on the permission
            // check.
            await ModuleCommunicateInterface.SendDataSignal2Back(2, "", false, 1000);

            return true;
        }
        //第三方入口
        public static async Task<bool> StartQcLiveAsync()
        {
            PresenterViewModel.Instance().startupIPC(START_IPC_TYPE.HUMAN_TYPE);
            ModuleCommunicateInterface.LOG_INFO("");
            if(await readyQcLiveAsync())//必须
            {
                ModuleCommunicateInterface.LOG_INFO("readyQcLiveAsync = true");
                return await ModuleCommunicateInterface.SendDataSignal2Back(0, "", false, 1000);
            }
            ModuleCommunicateInterface.LOG_ERROR("readyQcLiveAsync = false");
            return false;
        }
    }
}
