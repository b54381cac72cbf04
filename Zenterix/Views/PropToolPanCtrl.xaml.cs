/*
 * Runs the prop-gifting panel, which is bound to the PropDataViewModel singleton. Clicking a prop
 * opens a popup anchored at that prop, with the prop as the popup's data context. The count box in
 * the popup takes only digit and editing keys, preset tags can also set it, and every text change
 * recomputes the white- and green-bean totals for that count. Sending checks the count, the login
 * state and the current presenter. It then fetches a value from GetOTP, calls SendPropAsync and
 * turns any non-zero status into a message through getRetCode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZENTERIX;
using ZalroVik;
using VelraNor;
using WpfNetService;
using Zenterix.ViewModel;

namespace Zenterix.Views
{
    /// <summary>
    /// PropToolPanCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class PropToolPanCtrl : UserControl
    {
        /// <summary>
        /// Status values returned by SendPropAsync; only 0 counts as success, and getRetCode maps
        /// each other listed value to its own message.
        /// </summary>
        enum PayRespCode  //显示金条响应码
        {
            ER_PAYRESPCODE_OK = 0,   //成功
            ER_PAYRESPCODE_CONFIRM = 1,
            ER_PAYRESPCODE_FAIL = 2,   //失败
            ER_PAYRESPCODE_NOTENOUGHMONEY = 3,   //钱不足
            ER_PAYRESPCODE_NOTINLEVEL = 4,   //不在等级
            ER_PAYRESPCODE_NOTALLOW = 5,   //不允许
            ER_PAYRESPCODE_CLOSE = 6,   //关闭
            ER_PAYRESPCODE_PAYINFORETURN = 7,   //付费道具返回
            ER_PAYRESPCODE_INVAILDTYPE = 8,   //无效类型
            ER_PAYRESPCODE_OVERLIMIT = 9,   //超出限制
            ER_PAYRESPCODE_UDB = 10,
            ER_PAYRESPCODE_ANTIBRUSH = 11,   //防刷
            ER_PAYRESPCODE_PARAM = 12,   //参数错误
            ER_PAYRESPCODE_NORESOURCE = 13,   //资源枯竭
            ER_PAYRESPCODE_YBDJ = 14,   //Y币冻结
            ER_PAYRESPCODE_OVERFREQUENCY = 15,   //超出频率
            ER_PAYRESPCODE_ORDEREXIST = 16,   //订单已存在            
        };

        public PropToolPanCtrl()
        {
            InitializeComponent();            
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting the context here rather than in the constructor repeats it on every load of
            // the control.
            rootLayout.DataContext = PropDataViewModel.Instance();
        }

        # region 解决点击道具容器让后面出现滚动条问题
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Handling the press stops it from bubbling to the containers behind the panel.
            e.Handled = true;
        }
        #endregion

        #region 道具面板中的请求
        private void LibPropItemButton_Click(object sender, RoutedEventArgs e)
        {
            // The popup is anchored to the clicked prop, and its data context is that prop's Tag.
            propPopup.PlacementTarget = (UIElement)sender;
            propPopup.DataContext = ((ContentControl)sender).Tag;
            // Setting 0 and then 1 makes TextChanged fire even when the box already holds 1, so
            // the bean totals are recomputed for the newly chosen prop.
            propNumber.Text = "0";
            propNumber.Text = "1";
            propPopup.IsOpen = true;
        }

        private void PropNumber_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked preset's Tag holds the count. Only 1 through 9999 is applied; any other
            // value leaves the box as it was.
            int num = int.Parse((sender as FrameworkElement).Tag.ToString());
            if (0 < num && num < 10000)
            {
                propNumber.Text = num.ToString();
            }
        }

        private async void SendBtn_Click(object sender, RoutedEventArgs e)
        {
            // Any exception ends the handler with no message because the catch below is empty, for
            // example int.Parse failing on a count too large for an int.
            try
            {
                if (propNumber.Text.Length == 0)
                {
                    LibMessageBox.Show("道具数量输入错误，请重新输入！", false);
                    return;
                }
                // Accepted counts are 1 through 10000: "10000" passes, while "0" or "10001" shows
                // the input-error message.
                int iCount = int.Parse(propNumber.Text);
                if (iCount <= 0 || iCount > 10000)
                {
                    LibMessageBox.Show("道具数量输入错误，请重新输入！", false);
                    return;
                }
                FrameworkElement btnSendProp = sender as FrameworkElement;
                if (btnSendProp == null)
                {
                    return;
                }
                // The send button's Tag carries the PropsItem being sent; if it is missing,
                // nothing happens.
                PropsItem propItem = btnSendProp.Tag as PropsItem;
                if (propItem == null)
                {
                    return;
                }

                // A login not finished, or an empty uid or token, counts as not logged in.
                if (!LoginServer.Server.bLoginSucceed || LoginServer.Server.lUid == 0 || string.IsNullOrEmpty(LoginServer.Server.sToken))
                {
                    LibMessageBox.Show("请您登录后再使用道具功能！", true);
                    return;
                }

                // A presenter uid of 0 means nobody is presenting. A uid equal to the WebSocket
                // user's own uid is refused, so users cannot gift themselves.
                if (PlayViewModel.Instance().lPresenterUid == 0)
                {
                    LibMessageBox.Show("当前没有主播在直播间，不能赠送道具！", true);
                    return;
                }
                if (PlayViewModel.Instance().lPresenterUid == WebSocketService.Instance().UserId.lUid)
                {
                    LibMessageBox.Show("对不起，你处于首麦状态，不能给自己送礼物",true);
                    return;
                }

                // The GetOTP result is awaited first and then passed, with the prop id and count,
                // to SendPropAsync.
                string sOtp = await LoginServer.Server.GetOTP();
                int iStatus = await PlayViewModel.Instance().SendPropAsync(propItem.iPropsId, iCount, sOtp);
                // Only status 0 succeeds and shows nothing; for example, status 3 shows the
                // not-enough-Y-coin message.
                if (iStatus != (int)PayRespCode.ER_PAYRESPCODE_OK)
                {
                    LibMessageBox.Show(getRetCode(iStatus), true);
                    return;
                }
            }
            catch
            { }
        }

        private void propNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An empty box counts as 0, so the totals show 0 instead of keeping their old
                // values.
                uint iCount = 0;
                if (propNumber.Text.Length != 0)
                {
                    // Text that is not a whole number within uint range throws here, and the empty
                    // catch leaves the totals unchanged.
                    iCount = Convert.ToUInt32(propNumber.Text);
                }
                // Counts over 10000 return early, so the totals keep their last values.
                if (iCount < 0 || iCount > 10000)
                {
                    return;
                }

                FrameworkElement sendProp = sender as FrameworkElement;
                if (sendProp == null)
                {
                    return;
                }
                PropsItem propItem = sendProp.Tag as PropsItem;
                if (propItem == null)
                {
                    return;
                }

                // Each total is the prop's unit amount times the count; for example, 10 white
                // beans per prop and a count of 5 shows 50.
                txWhiteBean.Text = (propItem.iPropsWhiteBean * iCount).ToString();
                txGreenBean.Text = (propItem.iPropsGreenBean * iCount).ToString();
            }
            catch (Exception)
            {
            }           
        }
 
        /// <summary>
        /// Lets through only digits from the number pad, top-row digits pressed without Shift,
        /// Backspace, Delete and the Left and Right arrows. Every other key is swallowed, including
        /// Tab and the letter keys of paste shortcuts.
        /// </summary>
        private void propNumber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //非小或非大数字按键忽略
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9 && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift)) || (e.Key == Key.Back) || (e.Key == Key.Delete) || (e.Key == Key.Left) || (e.Key == Key.Right))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void propNumber_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Handling the right-button release keeps it from reaching the text box.
            e.Handled = true;
        }
        #endregion

        #region 返回码对应错误描述函数
        private String getRetCode(int code)
        {
            // OK, CONFIRM and any unlisted code return this bare failure text; each other listed
            // code replaces it with a specific reason.
            string str = "道具赠送失败";
            switch (code)
            {
                case (int)PayRespCode.ER_PAYRESPCODE_OK:
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_CONFIRM:
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_FAIL:
                    str = "道具赠送失败：扣费失败";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_NOTENOUGHMONEY:
                    str = "道具赠送失败：Y币不足";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_NOTINLEVEL:
                    str = "道具赠送失败：等级不够";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_NOTALLOW:
                    str = "道具赠送失败：没到时限";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_CLOSE:
                    str = "道具赠送失败：付费道具关闭";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_PAYINFORETURN:
                    str = "道具赠送失败：扣道具信息返回";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_INVAILDTYPE:
                    str = "道具赠送失败：无效类型信息";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_OVERLIMIT:
                    str = "道具赠送失败：数量超出限制";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_UDB:
                    str = "道具赠送失败：UDB验证失败";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_ANTIBRUSH:
                    str = "道具赠送失败：防刷验证失败";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_PARAM:
                    str = "道具赠送失败：参数错误";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_NORESOURCE:
                    str = "道具赠送失败：没有足够资源(针对免费道具)";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_YBDJ:
                    str = "道具赠送失败：Y币冻结";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_OVERFREQUENCY:
                    str = "道具赠送失败：超出频率限制";
                    break;
                case (int)PayRespCode.ER_PAYRESPCODE_ORDEREXIST:
                    str = "道具赠送失败：订单已经存在";
                    break;
                default:
                    break;
            }
            return str;
        }
        #endregion
    }
}
