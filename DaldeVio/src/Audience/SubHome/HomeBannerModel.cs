/*
 * Holds one banner slot as bindable properties: a position, three numeric ids used to open a live
 * room, and two image addresses. Each setter goes through the MvvmLight Set helper, which raises
 * PropertyChanged only when the new value differs from the stored one, so bound views refresh only
 * on real changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using GalaSoft.MvvmLight;

namespace DaldeVio.Audience.SubHome
{
    public class HomeBannerModel : ViewModelBase
    {
        int _index = 0;
        long _presenterUid = 0;
        long _channelId = 0;
        long _subChannelId = 0;

        /// <summary>
        /// Both addresses start as empty strings; HomeViewModel fills them with server addresses or
        /// packaged default images.
        /// </summary>
        string _imageUrl = "";
        string _videoShotUrl = "";

        public int Index
        {
            get { return _index; }
            set { Set("Index", ref _index, value); }
        }

        public long PresenterUid
        {
            get { return _presenterUid; }
            set { Set("PresenterUid", ref _presenterUid, value); }
        }

        public long ChannelId
        {
            get { return _channelId; }
            set { Set("ChannelId", ref _channelId, value); }
        }

        public long SubChannelId
        {
            get { return _subChannelId; }
            set { Set("SubChannelId", ref _subChannelId, value); }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set { Set("ImageUrl", ref _imageUrl, value); }
        }

        public string VideoShotUrl
        {
            get { return _videoShotUrl; }
            set { Set("VideoShotUrl", ref _videoShotUrl, value); }
        }
    }
}
