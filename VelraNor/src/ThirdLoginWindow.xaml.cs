/*
 * A modal window that shows a third-party sign-in page in a WebBrowser and returns the code that
 * page passes back through script. Callers must call InitLoginInfo before ShowDialog, because
 * Window_Loaded navigates to the address InitLoginInfo chose. Page script reaches
 * ThirdLoginJsCallBack through ObjectForScripting, and each of its three methods raises an event
 * handled by ThirdLogin_Callback, which stores the code and closes the window. Closing with the
 * close button leaves ThirdLoginCode empty.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;

namespace VelraNor
{
    /// <summary>
    /// Interaction logic for ThirdLoginWindow.xaml
    /// </summary>
    public partial class ThirdLoginWindow : Window
    {        
        public enum ThirdLoginMode
        {
            LoginMode_QQ,
            LoginMode_Weixin,
            LoginMode_Sina
        };

        public string ThirdLoginCode { get => _thirdLoginCode; set => _thirdLoginCode = value; }

        private string LoginUrl = "";
        private string _thirdLoginCode = "";

        private ThirdLoginJsCallBack ThirdLoginCallBack = new ThirdLoginJsCallBack();

        public ThirdLoginWindow()
        {
            InitializeComponent();
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            try
            {
                ThirdLoginCallBack.EventQQLogin += ThirdLogin_Callback;
                ThirdLoginCallBack.EventWeiXinLogin += ThirdLogin_Callback;
                ThirdLoginCallBack.EventSinaLogin += ThirdLogin_Callback;
                // Exposes the callback object to page script as window.external, which requires
                // the class to be ComVisible.
                ThirdLoginWebBrowser.ObjectForScripting = ThirdLoginCallBack;
            }
            catch (Exception)
            {             
            }
        }

        public void InitLoginInfo(ThirdLoginMode mode)
        {
            try
            {
                LoginUrl = "";
                // Cleared so that an empty code means no callback arrived.
                ThirdLoginCode = "";
                if (mode == ThirdLoginMode.LoginMode_QQ)
                {
                    LoginUrl = "https://www.zenterix.com/act/thirdLogin/qqLogin/";
                }
                else if (mode == ThirdLoginMode.LoginMode_Weixin)
                {
                    LoginUrl = "https://www.zenterix.com/act/thirdLogin/weixinLogin/";
                }
                else if (mode == ThirdLoginMode.LoginMode_Sina)
                {
                    LoginUrl = "https://www.zenterix.com/act/thirdLogin/weiboLogin/";
                }
            }
            catch (Exception)
            {
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty LoginUrl, from a missing InitLoginInfo call or an unmatched mode,
                // leaves the browser blank.
                if (LoginUrl.Length != 0)
                {
                    ThirdLoginWebBrowser.Navigate(new Uri(LoginUrl));
                }
            }
            catch (Exception)
            {
            }
        }

        private void ThirdLogin_Callback(object sender, object arg)
        {
            try
            {
                // The argument is the string the page passed to a getCodeBy method, and closing
                // here ends the caller's ShowDialog.
                ThirdLoginCode = arg.ToString();
                Close();
            }
            catch (Exception)
            {
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void ThirdLoginWebBrowser_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            try
            {
                // Reads the WebBrowser's private ActiveX browser field by reflection, because WPF
                // does not expose the IWebBrowser2 Silent property.
                FieldInfo field = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (field == null)
                {
                    return;
                }
                // 设置静默
                object obj = field.GetValue(ThirdLoginWebBrowser);
                if (obj == null) { return; }
                // Setting Silent to true stops the ActiveX control from showing its own dialog
                // boxes, such as script error prompts; it is set again after each navigation.
                obj.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, obj, new object[] { true });
            }
            catch (Exception)
            {

            }
        }
    }


    /// <summary>
    /// ComVisible is required for an object assigned to WebBrowser.ObjectForScripting.
    /// </summary>
    [ComVisibleAttribute(true)]
    public class ThirdLoginJsCallBack
    {
        public EventHandler<object> EventQQLogin;
        public EventHandler<object> EventWeiXinLogin;
        public EventHandler<object> EventSinaLogin;

        /// <summary>
        /// Called from page script with the QQ-mode code; it raises EventQQLogin only if a handler
        /// is attached.
        /// </summary>
        public void getCodeByQQ(string code)
        {
            EventQQLogin?.Invoke(this, code);
        }

        public void getCodeByWeiXin(string code)
        {
            EventWeiXinLogin?.Invoke(this, code);
        }

        /// <summary>
        /// The script-facing name getCodeByWeiBo raises EventSinaLogin.
        /// </summary>
        public void getCodeByWeiBo(string code)

        {
            EventSinaLogin?.Invoke(this, code);
        }

    }
}
