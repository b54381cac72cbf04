/*
 * Bindable list item holding a live-list response, a game title and a title visibility that starts
 * Collapsed. Both bound setters go through Set, which raises PropertyChanged only when the value
 * actually changes.
 */
using GalaSoft.MvvmLight;
using System.Windows;

namespace Zenterix.ViewModel
{
    public class WelcomeListItem : ViewModelBase
    {
        private ZENTERIX.MGetLiveListRsp _listRsp;

        private Visibility _titleVisible = Visibility.Collapsed;

        //以游戏ID标示
        public GameTitleItem GameData { get; set; }

        public Visibility TitleVisible
        {
            get
            {
                return _titleVisible;
            }
            set
            {
                Set("TitleVisible", ref _titleVisible, value);
            }
        }

        public ZENTERIX.MGetLiveListRsp listRsp
        {
            get
            {
                return _listRsp;
            }
            set
            {
                Set("listRsp", ref _listRsp, value);
            }
        }


    }
}
