/*
 * Backs a category view that owns its own view model, loads category data once on first load, and
 * turns a click on a game entry into a ShowViewMessage asking for the game view.
 */
using GalaSoft.MvvmLight.Messaging;
using Zenterix.ViewModel;
using ZENTERIX;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Zenterix.Views
{
    /// <summary>
    /// ClassView.xaml 的交互逻辑
    /// </summary>
    public partial class ClassView : UserControl
    {
        ClassViewModel vm = new ClassViewModel();
        public ClassView()
        {
            InitializeComponent();
            this.DataContext = vm;
        }
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A non-null vCategoryInfo skips the request, so later Loaded events reuse what the
            // view model already holds.
            if (vm.vCategoryInfo == null)
            {
                await vm.reqData();
            }
        }

        private void LibGameClassCtrl_Click(object sender, RoutedEventArgs e)
        {
            var tagData = (sender as Control).Tag as GameFixInfo;
            var msg = new ShowViewMessage()
            {
                viewType = typeof(ShowGameView),
                GameId = tagData.iGameId,
                GameName = tagData.sGameFullName
            };
            Messenger.Default.Send(msg);
        }
    }
}
