/*
 * Marked COM-visible so script in a hosted web page can call it, and turns those calls into .NET
 * events: a command containing the QR login marker forwards its parameter through EventQrCode.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.InteropServices;

namespace VelraNor
{
    [ComVisibleAttribute(true)]
    public class QRJsCallBacjk
    {
        public EventHandler<object> EventQrCode;
        public EventHandler<object> EventMouse;

        public void sendCommand(string cmd, string param)
        {
            try
            {
                if (cmd.Contains("loginYYClientByQRCode"))
                {
                    EventQrCode?.Invoke(this, param);
                }
            }
            catch (Exception) { }
        }

        public void MouseEvent(string e)
        {
            try
            {
                // Malformed JSON, a non-object or a missing "code" key throws inside the try and
                // is swallowed, so EventMouse is not raised.
                var ret = (JObject)JsonConvert.DeserializeObject(e);
                var code = ret.GetValue("code").ToString();
                EventMouse?.Invoke(this, code);
            }
            catch (Exception) { }
        }
    }
}
