/*
 * Code-behind for the prop bar: a horizontally scrolling strip of props bound to the
 * PropSeverViewModel singleton, and a popup where the user picks a quantity and sends the clicked
 * prop to the current presenter. Clicking a prop checks login through IsFuncLogin, binds the popup
 * to that prop and resets the quantity. The quantity box accepts only digits and recomputes the
 * two bean totals. Send_Click checks the count and the uids, fetches a one-time token, sends the
 * request and reports the pay result code. Every event handler swallows its own exceptions.
 */
using RenriTro.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MiriTix;
using ZalroVik;
using AlbeRen;
using ZENTERIX;
using VelraNor;

namespace RenriTro.Views
{
    /// <summary>
    /// 道具界面
    /// </summary>
    public partial class PropCtrl : Grid
    {
        /// <summary>
        /// 登录事件
        /// </summary>
        public Func<bool> IsFuncLogin { get; set; }

        /// <summary>
        /// 打开界面首先载入数据
        /// </summary>
        public PropCtrl()
        {
            InitializeComponent();
            // The view and the view model share the singleton, so the strip shows whatever the
            // live events last loaded. The popup shows the blank DefaultItem until a prop is
            // clicked.
            this.DataContext = PropSeverViewModel.Instance();
            if (propPopup != null)
            {
                propPopup.DataContext = PropSeverViewModel.Instance().DefaultItem;
            }
        }


        /// <summary>
        /// 得到道具赠送结果
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private string getPropRetCode(int code)
        {
            // Codes not listed, such as 1 or anything above 16, keep the generic failure text.
            string Reults = "道具赠送失败";
            switch (code)
            {
                case 2:
                    Reults = "道具赠送失败：扣费失败!";
                    break;
                case 3:
                    Reults = "道具赠送失败：Y币不足!";
                    break;
                case 4:
                    Reults = "道具赠送失败：等级不够!";
                    break;
                case 5:
                    Reults = "道具赠送失败：没到时限!";
                    break;
                case 6:
                    Reults = "道具赠送失败：付费道具关闭!";
                    break;
                case 7:
                    Reults = "道具赠送失败：扣道具信息返回!";
                    break;
                case 8:
                    Reults = "道具赠送失败：无效类型信息!";
                    break;
                case 9:
                    Reults = "道具赠送失败：数量超出限制!";
                    break;
                case 10:
                    Reults = "道具赠送失败：UDB验证失败!";
                    break;
                case 11:
                    Reults = "道具赠送失败：防刷验证失败!";
                    break;
                case 12:
                    Reults = "道具赠送失败：参数错误!";
                    break;
                case 13:
                    Reults = "道具赠送失败：没有足够资源(针对免费道具)!";
                    break;
                case 14:
                    Reults = "道具赠送失败：Y币冻结!";
                    break;
                case 15:
                    Reults = "道具赠送失败：超出频率限制!";
                    break;
                case 16:
                    Reults = "道具赠送失败：订单已经存在!";
                    break;
            }
            return Reults;
        }

        #region =====控件事件

        /// <summary>
        /// "<<" 事件
        /// </summary>
        private void Left_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each arrow click moves the prop strip by 55 units.
                scrollProp.ScrollToHorizontalOffset(scrollProp.HorizontalOffset - 55);
            }
            catch { }
        }

        /// <summary>
        /// ">>" 事件
        /// </summary>
        private void Right_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                scrollProp.ScrollToHorizontalOffset(scrollProp.HorizontalOffset + 55);
            }
            catch { }
        }

        /// <summary>
        /// 打开道具面板
        /// </summary>
        private void Prop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A missing IsFuncLogin callback counts as not logged in, so the popup doesn't
                // open.
                if (IsFuncLogin?.Invoke() ?? false)
                {
                    propPopup.PlacementTarget = sender as UIElement;
                    // The clicked control's Tag carries its PropsItem, which becomes the popup's
                    // DataContext.
                    propPopup.DataContext = (sender as System.Windows.Controls.ContentControl).Tag;
                    // Setting "0" and then "1" makes sure the text really changes, so TextChanged
                    // fires and the totals are recomputed even when the box already showed 1.
                    propNumber.Text = "0";
                    propNumber.Text = "1";
                    propPopup.IsOpen = true;
                }
            }
            catch { }
        }


        /// <summary>
        /// 数量选择事件
        /// </summary>
        private void PropNumItemCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int num = int.Parse((sender as FrameworkElement).Tag.ToString());
                // The button's Tag holds a preset amount, and only 1 through 9999 are taken. A
                // non-numeric Tag throws inside Parse and is ignored.
                if (num > 0 && num < 10000)
                {
                    propNumber.Text = num.ToString();
                }
            }
            catch { }
        }

        private void PropNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                uint num = 0;
                // Empty text counts as zero, so both totals read 0. Non-numeric or overflowing
                // text makes ToUInt32 throw, and the totals keep their old values.
                if (propNumber.Text.Length != 0)
                {
                    num = Convert.ToUInt32(propNumber.Text);
                }
                if (num < 0 || num > 10000)
                {
                    return;
                }

                // The totals use the PropsItem in the sender's Tag; without one, nothing is
                // updated.
                var selectPropItemCtrl = sender as FrameworkElement;
                if (selectPropItemCtrl == null)
                {
                    return;
                }

                var propItem = selectPropItemCtrl.Tag as ZENTERIX.PropsItem;
                if (propItem == null)
                {
                    return;
                }

                // Each total is the per-unit bean price times the quantity; for example, 20 white
                // beans at quantity 3 shows 60.
                txWhiteBean.Text = (propItem.iPropsWhiteBean * num).ToString();
                txGreenBean.Text = (propItem.iPropsGreenBean * num).ToString();
            }
            catch { }
        }

        private void propNumber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Allows numpad digits, top-row digits without Shift (Shift turns them into
                // symbols), Backspace, Delete and the left/right arrows. Every other key is marked
                // handled and never reaches the box, which blocks letters, symbols and Ctrl+V.
                if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                    (e.Key >= Key.D0 && e.Key <= Key.D9 && Keyboard.IsKeyDown(Key.LeftShift) == false && Keyboard.IsKeyDown(Key.RightShift) == false) ||
                    e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Left || e.Key == Key.Right)
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
            catch { }
        }

        private void propNumber_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Consuming the right-button release keeps the text box's context menu from
                // opening, which closes the paste route that the key filter can't see.
                e.Handled = true; 
            }
            catch { }
        }


        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                propPopup.IsOpen = false;
            }
            catch { }
        }


        /// <summary>
        /// 赠送道具
        /// </summary>
        private async void Send_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (propNumber.Text.Length == 0)
                {
                    LibMessageBox.Show("道具数量输入错误，请重新输入！", false, "确定", "取消", 1);
                    return;
                }
                // Parse throws on text beyond int range, and the catch swallows it without a
                // message. Counts outside 1 to 10000 get the input-error box.
                int iCount = int.Parse(propNumber.Text);
                if (iCount <= 0 || iCount > 10000)
                {
                    LibMessageBox.Show("道具数量输入错误，请重新输入！", false, "确定", "取消", 1);
                    return;
                }

                var propItem = (sender as FrameworkElement)?.Tag as ZENTERIX.PropsItem;
                if (propItem == null)
                {
                    return;
                }

                if (PropSeverViewModel.Instance().ClientNet == null)
                {
                    return;
                }

                // The checks run in this order: not logged in (own uid 0), no presenter (presenter
                // uid 0), then sending to oneself. Each one shows its own message and stops.
                long myUid = PropSeverViewModel.Instance().ClientNet.UserId.lUid;
                long presenterUid = PropSeverViewModel.Instance().PresenterUid;

                if (myUid == 0)
                {
                    LibMessageBox.Show("请您登录后再使用道具功能！", false, "确定", "取消", 1);
                    return;
                }

                if (presenterUid == 0)
                {
                    LibMessageBox.Show("当前没有主播在直播间，不能赠送道具！", false, "确定", "取消", 1);
                    return;
                }

                if (presenterUid == myUid)
                {
                    LibMessageBox.Show("对不起，你处于首麦状态，不能给自己送礼物！", false, "确定", "取消", 1);
                    return;
                }

                // A one-time token from the login server is fetched first and sent as sToken.
                string token = await LoginServer.Server.GetOTP();
                var reqParam = new ZENTERIX.SendCardPackageItemReq();
                reqParam.tId = PropSeverViewModel.Instance().ClientNet.UserId;
                // The order id is a 14-digit local timestamp, then "0005", then the last 7 hex
                // characters of a new GUID with its separators removed. That makes 25 characters,
                // which are uppercased when assigned to sPayId.
                var guid = Guid.NewGuid().ToString();
                guid = guid.Replace("-", "");
                guid = guid.Replace("{", "");
                guid = guid.Replace("}", "");
                guid = guid.Substring(guid.Length - 7);
                var orderId = DateTime.Now.ToString("yyyyMMddHHmmss") + "0005";
                orderId = orderId + guid;
                // The count and the per-group count both carry the chosen quantity, the item type
                // is the prop id, and the channel ids come from the network service.
                reqParam.iItemCount = iCount;
                reqParam.iItemCountByGroup = iCount;
                reqParam.iItemType = propItem.iPropsId;
                reqParam.iFromType = 9;
                reqParam.iTemplateType = 4;
                reqParam.lPresenterUid = presenterUid;
                reqParam.lSid = PropSeverViewModel.Instance().ClientNet.lTid;
                reqParam.lSubSid = PropSeverViewModel.Instance().ClientNet.lSid;
                reqParam.iPayPloy = 31;//实时支付
                reqParam.iPayByFreeItem = 0;
                reqParam.sPayId = orderId.ToUpper();
                reqParam.sToken = token;

                var result = await PropSeverViewModel.Instance().ClientNet.WSSendAsync<ZENTERIX.SendCardPackageItemReq, ZENTERIX.SendCardPackageItemRsp>
                    (reqParam, "sendCardPackageItem", "liveui");
                var retValue = result as ZENTERIX.SendCardPackageItemRsp;
                // A null or non-matching reply shows nothing, and a nonzero iPayRespCode shows the
                // mapped failure text.
                if (retValue != null)
                {
                    if (retValue.iPayRespCode != 0)
                    {
                        LibMessageBox.Show(getPropRetCode(retValue.iPayRespCode), false, "确定", "取消", 1);
                        return;
                    }
                    // While SendItemTipMore is on, a successful send shows the tip. If ShowOnce
                    // returns true, the flag is cleared and saved, so later sends show nothing.
                    if (Properties.Settings.Default.SendItemTipMore && LibMessageBox.ShowOnce("消费成功！"))
                    {
                        Properties.Settings.Default.SendItemTipMore = false;
                        Properties.Settings.Default.Save();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 道具界面大小改变，道具数据需要重新调用滚动条
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Makes the scroll viewer measure again after a resize, so the strip's scroll
                // range matches the new size.
                if (scrollProp != null)
                    scrollProp.InvalidateMeasure();
            }
            catch (Exception)
            {
            }
        }
        #endregion

    }
}
