/*
 * Holds the props offered in the current live channel as one shared instance. Initialize supplies
 * the network service. A StreamInfoChanged event fetches the props list once, filters it on a
 * worker task and swaps the result into vProps on the UI thread. LeaveChannel empties vProps.
 * GetPropImageUri later reads the same cached list to resolve a prop's picture address.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;

using ZenterixModuleBase;
using AlbeRen;
using ZENTERIX;

namespace RenriTro.ViewModel
{
  public class PropSeverViewModel : ViewModelBase, IModuleInterface
  {
    #region Singleton
    /// <summary>
    /// Created lazily by Instance on its first call; every caller then shares this one object.
    /// </summary>
    public static PropSeverViewModel _instance = null;
    public static PropSeverViewModel Instance()
    {
      if (_instance == null)
      {
        _instance = new PropSeverViewModel();
      }
      return _instance;
    }
    #endregion

    /// <summary>
    /// Cached server reply. Once it holds a non-empty list, GetPropData returns without asking
    /// again.
    /// </summary>
    public ZENTERIX.GetPropsListRsp propList { get; set; }
    public NetService ClientNet { get; set; }  //与服务器进行交互
    public long PresenterUid { get; set; }

    #region ViewModel Bindding
    private ObservableCollection<PropsItem> _vProps = new ObservableCollection<PropsItem>();
    public ObservableCollection<PropsItem> vProps
    {
      get
      {
        return _vProps;
      }
      set
      {
        Set(nameof(vProps), ref _vProps, value);
      }
    }
    private PropsItem _defaultItem = new PropsItem();
    public PropsItem DefaultItem
    {
      get
      {
        return _defaultItem;
      }
      set
      {
        Set(nameof(DefaultItem), ref _defaultItem, value);
      }
    }
    #endregion

    public void Initialize(NetService net)
    {
      if (net != null) { ClientNet = net; }
    }
    public void LiveEvent(ZenterixLiveEventType EventType, Int64 presenterUid)
    {
      // The presenter uid is stored before the event type is checked, so every event updates it,
      // including events ignored below.
      PresenterUid = presenterUid;
      if (EventType == ZenterixLiveEventType.StreamInfoChanged)
      {
        _initProp();
      }
      else if (EventType == ZenterixLiveEventType.LeaveChannel)
      {
        vProps.Clear();
      }
    }

    private void _initProp()
    {
      try
      {
        if (ClientNet == null)
        {
          return;
        }
        System.Threading.Tasks.Task.Run(async () =>
        {
          await GetPropData();
          if (propList != null && propList.vPropsItemList != null && propList.vPropsItemList.Count > 0)
          {
            //赋值
            var vTemp = new ObservableCollection<PropsItem>();
            foreach (var item in propList.vPropsItemList)
            {
              // A null or empty channel or presenter list means no restriction. Example: an item
              // with show flag 1, shelf status 1, an empty vPropsChannel and a vPresenterUid
              // holding 42 is kept only when PresenterUid is 42.
              if (item.iPropsShowFlag != 0 && item.iShelfStatus == 1)
              {
                if (item.vPropsChannel == null || item.vPropsChannel.Count <= 0 || item.vPropsChannel.Contains((int)ClientNet.lTid))
                {//有些道具是限制直播频道类型，比如限制游戏频道使用等
                  if (item.vPresenterUid == null || item.vPresenterUid.Count <= 0 || item.vPresenterUid.Contains(PresenterUid))
                  {//与主播ID相关
                    vTemp.Add(item);//满足上诉条件的道具
                  }
                }
              }
            }
            // vProps is bound to the UI, so the filtered collection is assigned through the
            // dispatcher rather than from the worker task.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
              vProps = vTemp;
            });
          }
        });
      }
      catch{}
    }
    public async System.Threading.Tasks.Task GetPropData()
    {
      if (propList != null && propList.vPropsItemList != null && propList.vPropsItemList.Count > 0)
      {
        return;
      }
      if (ClientNet == null)
      {
        return;
      }
      GetPropsListReq getPropsListReq = new GetPropsListReq();
      getPropsListReq.tUserId = ClientNet.UserId;
      GetPropsListRsp getPropsListRsp = await ClientNet.ReqDataAsync<GetPropsListReq, GetPropsListRsp>(getPropsListReq, "getPropsList", true, "PropsUIServer");
      // A null or empty reply leaves propList unchanged, so a later call sends the request again.
      if (getPropsListRsp != null && getPropsListRsp.vPropsItemList != null && getPropsListRsp.vPropsItemList.Count > 0)
      {
        propList = getPropsListRsp;
      }
    }
    public string GetPropImageUri(int propid)
    {
      // Returns an empty string while the list is unloaded or for id 0; the converter rejects that
      // as not an absolute URI.
      if (propList == null || propid == 0)
      {
        return "";
      }
      string str = "";
      foreach (var item in propList.vPropsItemList)
      {
        if (item.iPropsId == propid)
        {
          List<PropsIdentity> vPropsIdentity = item.vPropsIdentity;
          if (vPropsIdentity != null && vPropsIdentity.Count > 0)
          {
            str = vPropsIdentity[0].sPropsPic24;
            // Only the first identity's sPropsPic24 is used. Everything from its last '&' onward
            // is cut, so "a?x=1&y=2" becomes "a?x=1".
            int index = str.LastIndexOf('&');
            if (index >= 0)
            {
              str = str.Remove(index);
            }
            break;
          }
        }
      }
      return str;
    }
  }
}
