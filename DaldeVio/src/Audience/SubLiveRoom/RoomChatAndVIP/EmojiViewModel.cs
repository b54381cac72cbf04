/*
 * Supplies the emoji list to the pop-up. The list is built from the shared YYEmojiSource on a
 * thread-pool task and then swapped in on the UI thread, so vEmojiList stays empty until that task
 * finishes.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using DependencyProperty = System.Windows.DependencyProperty;
using Visibility = System.Windows.Visibility;
using GalaSoft.MvvmLight.Threading;
using DravaTor.SubLayout.ChatView.Expression;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{    
    public class EmojiViewModel : ViewModelBase
    {
        private ObservableCollection<YYEmojiEntry> _vEmojiList = new ObservableCollection<YYEmojiEntry>();
        public ObservableCollection<YYEmojiEntry> vEmojiList
        {
            get { return _vEmojiList; }
            set { Set(() => vEmojiList, ref _vEmojiList, value); }
        }
                
        public EmojiViewModel()
        {
            Task.Run(() =>
            {
                Init();
            });
        }

        private void Init()
        {
            ObservableCollection<YYEmojiEntry> TempList = new ObservableCollection<YYEmojiEntry>();
            var vList = YYEmojiSource.Instance().EmojiList;
            for (int i = 0; i < vList.Count; i++)
            {
                // Each entry is a new YYEmojiEntry holding the same three strings.
                TempList.Add(new YYEmojiEntry { uri = vList[i].uri, Tag = vList[i].Tag, emojiTag = vList[i].emojiTag });
            }
            // The whole collection is replaced in one step on the UI thread, because WPF does not
            // allow a bound ObservableCollection to be changed from a background thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() => { vEmojiList = TempList; });
        }
    }
}
