/*
 * Window for choosing how many of one prop item to give and sending that gift to the current
 * presenter. ShowWindow stores the item as DataContext and resets the count, and closing only
 * hides the window, so one instance can be shown again. The count box filters keys and blocks
 * right-click, and its TextChanged handler shows total bean prices for the count. Send_Click
 * checks the count, login and presenter state held by the PropSeverViewModel singleton, fetches a
 * one-time token, and sends a SendCardPackageItemReq. A nonzero pay code in the reply is turned
 * into a message by getPropRetCode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenriTro.Views
{
    /// <summary>
    /// SendPropWnd.xaml 的交互逻辑
    /// </summary>
    public partial class SendPropWnd : Window
    {
        public SendPropWnd()
        {
            InitializeComponent();
        }

        #region "消息处理"

        /// <summary>
        /// 关闭窗口事件
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hide keeps the instance alive so ShowWindow can display it again; Close would
                // end the window for good.
                Hide();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// 赠送道具数量改变事件
        /// </summary>
        private void PropNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Empty text leaves the count at 0, so both totals show 0. Non-numeric text makes
                // Convert throw, the catch swallows it, and the totals keep their old values.
                uint propNum = default(uint);
                if(propNumber.Text.Length > 0)
                    propNum = Convert.ToUInt32(propNumber.Text);
                // A count of 100000 or more returns early and leaves the previous totals on
                // screen.
                if (propNum < 0 || propNum >= 100000)
                    return;
                FrameworkElement fe = sender as FrameworkElement;
                if (fe == null)
                    return;

                // The price source is the sender's Tag, so the box raising this event must carry
                // the PropsItem there.
                ZENTERIX.PropsItem item = fe.Tag as ZENTERIX.PropsItem;
                if (item == null)
                    return;

                // Totals are unit price times count: a white bean price of 10 with count 3 shows
                // "30".
                txWhiteBean.Text = (item.iPropsWhiteBean * propNum).ToString();
                txGreenBean.Text = (item.iPropsGreenBean * propNum).ToString();
            }
            catch
            {
            }
        }

        private void propNumber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only these keys reach the box: top-row digits without Shift, numpad digits,
                // Backspace, Delete, Left and Right. Every other key, including the V of Ctrl+V,
                // is marked handled and dropped.
                if ((e.Key >= Key.D0 && e.Key <= Key.D9 && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
                    || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key == Key.Back)
                    || (e.Key == Key.Delete) || (e.Key == Key.Left) || (e.Key == Key.Right))
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
            catch
            {
            }
        }

        private void propNumber_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Handling the right-button release stops the context menu, which closes another
                // way of pasting text into the box.
                e.Handled = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 发送赠送道具事件
        /// </summary>
        private async void Send_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (propNumber.Text.Length == 0)
                {
                    ZalroVik.LibMessageBox.Show("道具数量输入错误，请重新输入！", false);
                    return;
                }

                // Text that overflows int makes Parse throw, and the outer catch ends the send
                // silently. Only counts from 1 to 99999 pass the check below.
                int iCount = int.Parse(propNumber.Text.ToString());
                if (iCount <= 0 || iCount >= 100000)
                {
                    ZalroVik.LibMessageBox.Show("道具数量输入错误，请重新输入！", false);
                    return;
                }
                FrameworkElement fe = sender as FrameworkElement;
                if (fe == null)
                    return;

                ZENTERIX.PropsItem item = fe.Tag as ZENTERIX.PropsItem;
                if (item == null)
                    return;

                // With no network client the send stops without any message.
                if (ViewModel.PropSeverViewModel.Instance().ClientNet == null)
                    return;

                long lUid = ViewModel.PropSeverViewModel.Instance().ClientNet.UserId.lUid;
                long lPresenterUid = ViewModel.PropSeverViewModel.Instance().PresenterUid;
                // A uid of 0 is treated as not logged in, and a presenter uid of 0 as no presenter
                // in the room.
                if (lUid == 0)
                {
                    ZalroVik.LibMessageBox.Show("请您登录后再使用道具功能！", false);
                    return;
                }
                if (lPresenterUid == 0)
                {
                    ZalroVik.LibMessageBox.Show("当前没有主播在直播间，不能赠送道具！", false);
                    return;
                }
                if (lPresenterUid == lUid)
                {
                    ZalroVik.LibMessageBox.Show("对不起，你处于首麦状态，不能给自己送礼物！", false);
                    return;
                }

                // The one-time token is awaited before the request is built and is sent as sToken.
                string sToken = await VelraNor.LoginServer.Server.GetOTP();

                var data = new ZENTERIX.SendCardPackageItemReq();
                data.tId = ViewModel.PropSeverViewModel.Instance().ClientNet.UserId;
                // Pay id is built as a 14-digit local timestamp, then "0005", then the last 7 hex
                // digits of a dash-free GUID, all uppercased. That gives 25 characters, and the
                // GUID tail makes ids made in the same second differ.
                string strGuid = System.Guid.NewGuid().ToString();
                strGuid = strGuid.Replace("-", "");
                strGuid = strGuid.Replace("{", "");
                strGuid = strGuid.Replace("}", "");
                strGuid = strGuid.Substring(strGuid.Length - 7);
                string strTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                strTime = strTime + "0005";
                strTime = strTime + strGuid;
                data.iItemCount = iCount;
                // The per-group count is set equal to the total count.
                data.iItemCountByGroup = iCount;
                data.iItemType = item.iPropsId;
                data.iFromType = 9;
                data.iTemplateType = 4;
                data.lPresenterUid = lPresenterUid;
                data.lSid = ViewModel.PropSeverViewModel.Instance().ClientNet.lTid;
                data.lSubSid = ViewModel.PropSeverViewModel.Instance().ClientNet.lSid;
                data.iPayPloy = 31;
                data.iPayByFreeItem = 0;
                data.sPayId = strTime.ToUpper();
                data.sToken = sToken;

                // A null reply gives no feedback. Otherwise iPayRespCode 0 means success.
                var rsp = await ViewModel.PropSeverViewModel.Instance().ClientNet.WSSendAsync<ZENTERIX.SendCardPackageItemReq, ZENTERIX.SendCardPackageItemRsp>(data, "sendCardPackageItem", "liveui");
                if (rsp != null)
                {
                    if (rsp.iPayRespCode != 0)
                    {
                        ZalroVik.LibMessageBox.Show(getPropRetCode(rsp.iPayRespCode), false);
                        return;
                    }

                    // The success tip appears only while SendItemTipMore is true. When ShowOnce
                    // returns true, the setting is cleared and saved, so the tip stops for later
                    // sends.
                    if (Properties.Settings.Default.SendItemTipMore && ZalroVik.LibMessageBox.ShowOnce("消费成功！"))
                    {
                        Properties.Settings.Default.SendItemTipMore = false;
                        Properties.Settings.Default.Save();
                    }
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// 道具数量选项控件点击事件
        /// </summary>
        private void PropNumItemCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each preset option carries its count in Tag. Values outside 1 to 99999 are
                // ignored. Setting the text raises TextChanged, which recomputes the totals.
                int iNum = int.Parse((sender as FrameworkElement).Tag.ToString());
                if (iNum > 0 && iNum < 100000)
                    propNumber.Text = iNum.ToString();
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Codes 2 to 16 map to specific failure texts. Any other code, including 1 or negatives,
        /// gets the generic failure text.
        /// </summary>
        private string getPropRetCode(int code)
        {
            string tip = "道具赠送失败";

            switch (code)
            {
                case 2:
                    tip = "道具赠送失败：扣费失败!";
                    break;
                case 3:
                    tip = "道具赠送失败：Y币不足!";
                    break;
                case 4:
                    tip = "道具赠送失败：等级不够!";
                    break;
                case 5:
                    tip = "道具赠送失败：没到时限!";
                    break;
                case 6:
                    tip = "道具赠送失败：付费道具关闭!";
                    break;
                case 7:
                    tip = "道具赠送失败：扣道具信息返回!";
                    break;
                case 8:
                    tip = "道具赠送失败：无效类型信息!";
                    break;
                case 9:
                    tip = "道具赠送失败：数量超出限制!";
                    break;
                case 10:
                    tip = "道具赠送失败：UDB验证失败!";
                    break;
                case 11:
                    tip = "道具赠送失败：防刷验证失败!";
                    break;
                case 12:
                    tip = "道具赠送失败：参数错误!";
                    break;
                case 13:
                    tip = "道具赠送失败：没有足够资源(针对免费道具)!";
                    break;
                case 14:
                    tip = "道具赠送失败：Y币冻结!";
                    break;
                case 15:
                    tip = "道具赠送失败：超出频率限制!";
                    break;
                case 16:
                    tip = "道具赠送失败：订单已经存在!";
                    break;
                default:
                    break;
            }

            return tip;
        }

        public void ShowWindow(ZENTERIX.PropsItem context)
        {
            try
            {
                this.DataContext = context;
                // Setting "0" first makes sure TextChanged fires even if the box already held "1",
                // so the totals are recomputed for the new item.
                propNumber.Text= "0";
                propNumber.Text = "1";
                Show();
            }
            catch (Exception)
            {
                // ignored
            }
        }

    }
}
