/*
 * Code-behind for a game category page that sends every user action to the view model from
 * ClassViewModel.Instance(). On load it asks the view model for all categories. Add and Finish
 * switch the bOperation flag, and Finish also calls MainVM.SaveUsedList. Item buttons either open
 * GamePage with an "id#name" parameter or add or remove a game in the used list. Scrolling to the
 * bottom asks for more items, and unloading calls Cleanup. Every handler swallows its exceptions.
 * CategoryTag pairs a category name with a notifying collection of games.
 */
using DaldeVio.Audience.SubGame;
using System.Windows;
using System.Windows.Controls;

namespace DaldeVio.Audience.SubClass
{
    /// <summary>
    /// ClassPage.xaml 的交互逻辑
    /// </summary>
    public partial class ClassPage : Page
    {
        private ClassViewModel vm;

        public ClassPage()
        {
            InitializeComponent();
            // The same instance serves as DataContext, so XAML bindings and these handlers work on
            // shared state.
            vm = ClassViewModel.Instance();
            DataContext = vm;
        }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failed load is ignored, and the page keeps whatever the view model already
                // holds.
                await vm.GetAllCategory();
            }
            catch
            {
            }
        }

        private void ClassAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // bOperation is false while the used list is being edited and is set back to true
                // on Finish.
                vm.bOperation = false;
            }
            catch { }
        }

        private void ClassFinish_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                vm.bOperation = true;
                vm.MainVM.SaveUsedList();
            }
            catch
            {
            }
        }

        private void ClassItemButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked element's Tag carries the bound item, and any other Tag type ends
                // the handler quietly.
                if (!((sender as FrameworkElement)?.Tag is LocalProtocol.LocalGameItem iGame))
                {
                    return;
                }

                // Id 12 and name "Chess" give "12#Chess", the same format ClassShowControl_Click
                // builds from sGameFullName.
                string sParam = iGame.iGameId + "#" + iGame.sGameName;
                CenterUtility.NavToPage(typeof(GamePage), sParam);
            }
            catch { }
        }

        private void ClassShowControl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!((sender as FrameworkElement)?.Tag is ZENTERIX.GameFixInfo iGame))
                {
                    return;
                }

                string sParam = iGame.iGameId + "#" + iGame.sGameFullName;
                CenterUtility.NavToPage(typeof(GamePage), sParam);
            }
            catch { }
        }

        private void ClassMarkRadio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var element = sender as FrameworkElement;
                // A null sender or Tag throws here and is swallowed, so the mark stays as it was.
                // The list scrolls to top before ClassCateChange reloads it.
                vm.sSelectedMark = element.Tag.ToString();
                CateItemsSV.ScrollToTop();
                vm.ClassCateChange();
            }
            catch { }
        }

        private void Del_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!((sender as FrameworkElement)?.Tag is LocalProtocol.LocalGameItem iGame))
                {
                    return;
                }

                vm?.DelUsedList(iGame.iGameId);
            }
            catch { }
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!((sender as FrameworkElement)?.Tag is ZENTERIX.GameFixInfo iGame))
                {
                    return;
                }

                string msg = vm?.AddUsedList(iGame.iGameId, iGame.sGameFullName);
                // An empty message from AddUsedList means there is nothing to report.
                if (msg != "")
                {
                    ZalroVik.LibMessageBox.Show(msg, false);
                }
            }
            catch { }
        }

        #region 触发ItemsCtrl的滚动事件

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                // Reaching the bottom means VerticalOffset equals ScrollableHeight. Both are 0
                // when the content fits, so that case also asks for more items. Each scroll event
                // that ends at the bottom calls IncreaseClassItems again.
                if (sender is ScrollViewer element && Equals(element.VerticalOffset, element.ScrollableHeight))
                {
                    vm.IncreaseClassItems();
                }
            }
            catch (System.Exception)
            {

            }
        }

        #endregion

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            try { vm.Cleanup(); }
            catch (System.Exception) { }
        }
    }


    public class CategoryTag : GalaSoft.MvvmLight.ViewModelBase
    {
        #region 列表分类名

        public string CategoryName { get; set; }

        #endregion

        #region 展示的游戏vector

        private System.Collections.ObjectModel.ObservableCollection<ZENTERIX.GameFixInfo> _vGameFixInfo;

        public System.Collections.ObjectModel.ObservableCollection<ZENTERIX.GameFixInfo> vGameFixInfo
        {
            get => _vGameFixInfo;
            // Set raises PropertyChanged under the name "vGameFixInfo" only when the new
            // collection differs from the old one.
            set { base.Set("vGameFixInfo", ref _vGameFixInfo, value); }
        }
        #endregion
    }
}
