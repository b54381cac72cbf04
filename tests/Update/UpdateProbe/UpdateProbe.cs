using System;
using System.Threading;
using ElvoNia;

namespace Zenterix.Tests.Update
{
    /// <summary>
    /// Usage: UpdateProbe server-url [-noupdate]. Runs ZenterixUpdateServer.CheckAudienceUpdateAsync against the server;
    /// exit code 1 as soon as it would open the update window, 0 when it has not once the reply is in (or after 6 s).
    /// </summary>
    public static class UpdateProbe
    {
        public static int Main(string[] args)
        {
            Wup.WupHelper.Url = args[0];
            ZenterixUpdateServer.Instance().ShowUpdateWindow = () => Environment.Exit(1);
            ZenterixUpdateServer.Instance().CheckAudienceUpdateAsync();
            for (int i = 0; i < 60 && UpdateViewModel.Instance().AudienceUpdateInfo == null; i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(500);
            return 0;
        }
    }
}
