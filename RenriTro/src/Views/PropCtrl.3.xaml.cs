/*
 * Code-behind for the prop strip. It binds to the shared prop view model, scrolls the item strip
 * and opens a count popup for the clicked prop. It also limits that count box to digits and
 * updates the cost shown for the count. Send_Click checks the count, the login and the presenter,
 * builds a send request with a one-time token and a generated pay id, and reports the server's pay
 * code as a message. Every handler swallows exceptions, so a failure simply ends it without a
 * message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AlbeRen;
using ZalroVik;

using ZENTERIX;
using RenriTro.ViewModel;
using VelraNor.LoginServer;

namespace RenriTro.Views
{
  /// <summary>
  /// PropCtrl.xaml 的交互逻辑
  /// </summary>
  public partial class PropCtrl : Grid
  {
    //加载需要登录的回调
    public Func<bool> IsFuncLogin { get; set; }

    public PropCtrl()
    {
      InitializeComponent();
      //可以访问所有数据
      DataContext = PropSeverViewModel.Instance();
      if (propPopup != null)
      {
        // The popup starts bound to the empty DefaultItem until Prop_Click rebinds it to the
        // clicked prop.
        propPopup.DataContext = PropSeverViewModel.Instance().DefaultItem;
      }
    }

    #region ToolsFunction
    /// <summary>
    /// 赠送道具错误代码转换
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    private string getPropRetCode(int code)
    {
      // Any code without a case falls back to this generic failure text.
      string ret = "道具赠送失败";
      switch (code)
      {
        case 2: ret = "道具赠送失败：扣费失败!"; break;
        case 3: ret = "道具赠送失败：Y币不足!"; break;
        case 4: ret = "道具赠送失败：等级不够!"; break;
        case 5: ret = "道具赠送失败：没到时限!"; break;
        case 6: ret = "道具赠送失败：付费道具关闭!"; break;
        case 7: ret = "道具赠送失败：扣道具信息返回!"; break;
        case 8: ret = "道具赠送失败：无效类型信息!"; break;
        case 9: ret = "道具赠送失败：数量超出限制!"; break;
        case 10: ret = "道具赠送失败：UDB验证失败!"; break;
        case 11: ret = "道具赠送失败：防刷验证失败!"; break;
        case 12: ret = "道具赠送失败：参数错误!"; break;
        case 13: ret = "道具赠送失败：没有足够资源(针对免费道具)!"; break;
        case 14: ret = "道具赠送失败：Y币冻结!"; break;
        case 15: ret = "道具赠送失败：超出频率限制!"; break;
        case 16: ret = "道具赠送失败：订单已经存在!"; break;
        default: break;
      }
      return ret;
    }

    #endregion

    private void Left_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Each arrow click moves the strip by 55 units, left here and right in Right_Click.
        scrollProp.ScrollToHorizontalOffset(scrollProp.HorizontalOffset - 55);
      }
      catch{}
    }
    private void Right_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        scrollProp.ScrollToHorizontalOffset(scrollProp.HorizontalOffset + 55);
      }
      catch{}
    }
    private void Prop_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // When IsFuncLogin is null or returns false, the popup stays closed.
        if (IsFuncLogin?.Invoke() == true)
        {
          propPopup.PlacementTarget = (UIElement)sender;
          // The clicked control's Tag carries its PropsItem, which becomes the popup's data
          // context.
          propPopup.DataContext = ((ContentControl)sender).Tag;
          //先赋零，使的绑定生效
          propNumber.Text = "0";
          // Going through "0" forces a real text change, so TextChanged fires and the totals are
          // recomputed even if the box already read "1".
          propNumber.Text = "1";
          propPopup.IsOpen = true;
        }
      }
      catch{}
    }
    private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // Quick-count elements carry their count in Tag. Counts outside 1 to 9999 are ignored, and
        // tags that are not numbers end in the catch.
        int i = int.Parse(((FrameworkElement)sender).Tag.ToString());
        if (i > 0 && i < 10000)
        {
          propNumber.Text = i.ToString();
        }
      }
      catch{}
    }
    private void PropNumber_TextChanged(object sender, TextChangedEventArgs e)
    {
      try
      {
        UInt32 iProp = 0;
        if (propNumber.Text.Length > 0)
        {
          // Text that cannot be parsed throws here, and the catch leaves the previous totals
          // shown.
          iProp = Convert.ToUInt32(propNumber.Text);
        }
        if (iProp < 0 || iProp > 10000)
        {
          return;
        }
        var element = sender as FrameworkElement;
        if (element == null)
        {
          return;
        }
        // The sender's Tag must be the PropsItem. For example, with iPropsWhiteBean 100 and a
        // count of 3, the white total shows 300.
        var item  = element.Tag as PropsItem;
        if (item == null)
        {
          return;
        }
        txWhiteBean.Text = (item.iPropsWhiteBean * iProp).ToString();
        txGreenBean.Text = (item.iPropsGreenBean * iProp).ToString();
      }
      catch{}
    }

    private void propNumber_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        // Only number-pad digits, top-row digits without Shift, Backspace, Delete and the left and
        // right arrows reach the box. Every other key is marked handled and dropped.
        if (((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9)) ||
            ((e.Key >= Key.D0) && (e.Key <= Key.D9) && ((!Keyboard.IsKeyDown(Key.LeftShift)) &&
                (!Keyboard.IsKeyDown(Key.RightShift)))) ||
            (e.Key == Key.Back) || (e.Key == Key.Delete) ||
            (e.Key == Key.Left) || (e.Key == Key.Right))
        {
          e.Handled = false;
        }
        else
        {
          e.Handled = true;
        }
      }
      catch{}
    }

    private void propNumber_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // Marking the right-button release handled keeps the text box's context menu from opening.
        e.Handled = true;
      }
      catch{}
    }
    private void Close_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        propPopup.IsOpen = false;
      }
      catch{}
    }
    private async void Send_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Empty input and a count outside 1 to 10000 both show the same input error.
        if (propNumber.Text.Length == 0)
        {
          LibMessageBox.Show("道具数量输入错误，请重新输入！");
          return;
        }
        int iCount = int.Parse(propNumber.Text);
        if (iCount <= 0 || iCount > 10000)
        {
          LibMessageBox.Show("道具数量输入错误，请重新输入！");
          return;
        }
        FrameworkElement frameworkElement = sender as FrameworkElement;
        if (frameworkElement == null)
        {
          return;
        }
        PropsItem item = frameworkElement.Tag as PropsItem;
        if (item == null)
        {
          return;
        }
        if (PropSeverViewModel.Instance().ClientNet == null)
        {
          return;
        }
        Int64 lUid = PropSeverViewModel.Instance().ClientNet.UserId.lUid;
        Int64 presenterUid = PropSeverViewModel.Instance().PresenterUid;
        // A zero user uid means not logged in and a zero presenter uid means nobody is presenting.
        // Equal uids mean the user would be sending to themselves.
        if (lUid == 0)
        {
          LibMessageBox.Show("请您登录后再使用道具功能！");
          return;
        }
        if (presenterUid == 0)
        {
          LibMessageBox.Show("当前没有主播在直播间，不能赠送道具！");
          return;
        }
        if (presenterUid == lUid)
        {
          LibMessageBox.Show("对不起，你处于首麦状态，不能给自己送礼物！");
          return;
        }
        string token = await LoginServer.Server.GetOTP();
        SendCardPackageItemReq sendCardPackageItemReq = new SendCardPackageItemReq();
        sendCardPackageItemReq.tId = PropSeverViewModel.Instance().ClientNet.UserId;
        // The pay id is the local time as yyyyMMddHHmmss, then "0005", then the last 7 characters
        // of a new GUID's hex string, upper-cased when assigned. A timestamp T with GUID tail
        // abc1234 gives "T0005ABC1234".
        string sID = Guid.NewGuid().ToString();
        sID = sID.Replace("-", "");
        sID = sID.Replace("{", "");
        sID = sID.Replace("}", "");
        sID = sID.Substring(sID.Length - 7);
        string sPayID = DateTime.Now.ToString("yyyyMMddHHmmss") + "0005";
        sPayID = sPayID + sID;
        sendCardPackageItemReq.iItemCount = iCount;
        sendCardPackageItemReq.iItemCountByGroup = iCount;
        sendCardPackageItemReq.iItemType = item.iPropsId;
        sendCardPackageItemReq.lPresenterUid = presenterUid;
        sendCardPackageItemReq.lSid = PropSeverViewModel.Instance().ClientNet.lTid;
        sendCardPackageItemReq.lSubSid = PropSeverViewModel.Instance().ClientNet.lSid;
        sendCardPackageItemReq.iPayPloy = 31;
        sendCardPackageItemReq.iFromType = 9;
        sendCardPackageItemReq.iTemplateType = 4;
        sendCardPackageItemReq.iPayByFreeItem = 0; //是否要扣掉免费道具数量，1标识扣除，0，表示扣除付费道具，主要是用于购买协议检验，道具列表浮现的一致性问题
        sendCardPackageItemReq.sPayId = sPayID.ToUpper();
        sendCardPackageItemReq.sToken = token;
        SendCardPackageItemRsp sendCardPackageItemRsp = await PropSeverViewModel.Instance().ClientNet.WSSendAsync<SendCardPackageItemReq, SendCardPackageItemRsp>(sendCardPackageItemReq, "sendCardPackageItem", "liveui");
        if (sendCardPackageItemRsp != null)
        {
          // A non-zero iPayRespCode is shown as its text from getPropRetCode; a null response
          // shows nothing.
          if (sendCardPackageItemRsp.iPayRespCode != 0)
          {
            LibMessageBox.Show(getPropRetCode(sendCardPackageItemRsp.iPayRespCode));
          }
          else
          {
            // On success the confirmation appears only while SendItemTipMore is set. When ShowOnce
            // returns true, the setting is cleared and saved, so later sends stay silent.
            if (RenriTro.Properties.Settings.Default.SendItemTipMore)
            {
              if (LibMessageBox.ShowOnce("消费成功！"))
              {
                RenriTro.Properties.Settings.Default.SendItemTipMore = false;
                RenriTro.Properties.Settings.Default.Save();
              }
            }
          }
        }
      }
      catch{}
    }

    private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      try
      {
        if (scrollProp != null)
        {
          // Re-measuring the scroll viewer on resize lets its scroll range follow the new width.
          scrollProp.InvalidateMeasure();
        }
      }
      catch (Exception)
      {
      }
    }
  }
}
