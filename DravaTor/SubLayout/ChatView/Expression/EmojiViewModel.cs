/*
 * Fills the bound vEmojiList from YYEmojiSource's shared list: the constructor starts Init on a
 * worker thread, which copies the entries into a new collection and assigns it back on the UI
 * thread.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using System.Threading.Tasks;

namespace DravaTor.SubLayout.ChatView.Expression
{
    /// <summary>
    /// 新聊天表情的VM
    /// </summary>
    public class EmojiViewModel : ViewModelBase
    {
        private ObservableCollection<YYEmojiEntry> _vEmojiList = new ObservableCollection<YYEmojiEntry>();
        public ObservableCollection<YYEmojiEntry> vEmojiList
        {
            get { return _vEmojiList; }
            set
            {
                this.Set("vEmojiList", ref _vEmojiList, value);
            }
        }

        public EmojiViewModel()
        {
            Task.Run(() => { Init(); });
        }

        private void Init()
        {
            List<YYEmojiEntry> EmojiList = YYEmojiSource.Instance().EmojiList;
            if (EmojiList == null)
                return;

            ObservableCollection<YYEmojiEntry> TempList = new ObservableCollection<YYEmojiEntry>();
            for (int i = 0; i < EmojiList.Count; i++)
            {
                TempList.Add(EmojiList[i]);
            }

            // The whole collection is swapped on the UI thread, so Set raises PropertyChanged
            // there; if the source list was still null, Init returned early and the list stays
            // empty.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                vEmojiList = TempList;
            });
        }
    }
}
