/*
 * Sends usage pings as fire-and-forget HTTP GET requests built by appending query pairs to a base
 * URL. One lazily created instance holds that base, a dictionary of heartbeat pairs and a
 * five-minute dispatcher timer. Startup adds the mid pair to the base, sends a startup ping and
 * starts the timer, whose ticks send the base plus the dictionary pairs. Event reports reuse the
 * same base.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;


namespace ReportModel
{
    public class ReportService : DependencyObject
    {
        private static ReportService _service = null;
        /// <summary>
        /// The constructor is private, so this accessor is the only way to get the instance,
        /// created on first call.
        /// </summary>
        public static ReportService Instance()
        {
            return _service ?? (_service = new ReportService());
        }

        private string _reportbase = "http://stats.example/c.gif?act=/event&pro=pcclient&dty=pas";
        private Dictionary<string, string> _vHeartKey = new Dictionary<string, string>();

        private System.Windows.Threading.DispatcherTimer _beatHeartTimer;

        private ReportService()
        {
            // A DispatcherTimer ticks on the dispatcher of the thread that builds the instance.
            this._beatHeartTimer = new System.Windows.Threading.DispatcherTimer();
            this._beatHeartTimer.Interval = TimeSpan.FromMinutes(5);
            this._beatHeartTimer.Tick += BeatHeartTimer_Tick;
            // In test mode the pings go to the stand-in server's HTTP port on this machine, on the same path and query.
            _reportbase = RensaNia.RensaNiaServer.Instance().TestAddress(Properties.Settings.Default.str1, Wup.WupHelper.Url);
        }

        /// <summary>
        /// Keeps only pairs with a non-empty key and value, e.g. {a:"1", b:""} gives "&amp;a=1";
        /// values are not URL-encoded.
        /// </summary>
        private string makeupHeartKey()
        {
            string rk = "";
            try
            {
                foreach (var itm in _vHeartKey)
                {
                    if (itm.Key.Length > 0 && itm.Value.Length > 0)
                    {
                        rk += "&" + itm.Key + "=" + itm.Value;
                    }
                }
            }
            catch { }

            return rk;
        }

        private void HttpReport(string sReport)
        {
            // A guid or value holding characters such as spaces makes this check fail, and the
            // ping is then silently dropped.
            if (!Uri.IsWellFormedUriString(sReport, UriKind.Absolute))
                return;

            // The task is not awaited, so callers return at once; any exception, including the
            // three-second timeout, is swallowed.
            var v = Task.Run(async () =>
            {
                try 
	            {	        
                    using (HttpClient Http = new System.Net.Http.HttpClient())
                    {
                        Http.Timeout = TimeSpan.FromSeconds(3);
                        var _resp = await Http.GetAsync(sReport);

                        var cs = _resp.IsSuccessStatusCode;
                    }
	            }
	            catch
	            {
	            }
            });
        }

        private void BeatHeartTimer_Tick(object sender, EventArgs e)
        {
            string sReport = _reportbase + makeupHeartKey();
            HttpReport(sReport);
        }

        public void Startup(string guid)
        {
            // This changes the base itself, so later heartbeats and events carry mid, and a second
            // call would add a second mid pair.
            _reportbase += "&mid=" + guid;
            var _report = _reportbase + "&eid=startup";
            HttpReport(_report);
            _beatHeartTimer.Start();
        }

        public void EventReport(string eventKey, string eventValue)
        {
            // Adds one pair without the heartbeat's empty checks, e.g. ("eid","click") gives base
            // + "&eid=click".
            HttpReport(_reportbase + "&" + eventKey + "=" + eventValue);
        }
    }
}
