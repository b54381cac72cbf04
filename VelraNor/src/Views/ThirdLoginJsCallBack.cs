/*
 * Receives login codes from third-party sign-in web pages. Because the class is COM-visible,
 * script in a hosted browser can call its public methods, and each method forwards its code string
 * to the matching QQ, WeiXin or Sina delegate.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using VelraNor.Control;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MelreTia;

namespace VelraNor.Views
{
    [ComVisible(true)]
    public class ThirdLoginJsCallBack
    {
        /// <summary>
        /// These are public delegate fields, not events; when no handler is attached, a call does
        /// nothing.
        /// </summary>
        public EventHandler<object> EventQQLogin;
        public EventHandler<object> EventWeiXinLogin;
        public EventHandler<object> EventSinaLogin;

        public void getCodeByQQ(string code)
        {
            EventQQLogin?.Invoke(this, code);
        }

        public void getCodeByWeiXin(string code)
        {
            EventWeiXinLogin?.Invoke(this, code);
        }

        public void getCodeByWeiBo(string code)
        {
            EventSinaLogin?.Invoke(this, code);
        }
    }
}
