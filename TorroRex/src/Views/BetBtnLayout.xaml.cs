/*
 * Draws two bet buttons, one for each side (A and B) of the current gamble. Each button opens a
 * BetWindow just above the hosting window and hands it that side's id, name and odds, read from
 * GambleViewModel.CurGambleInfo. The control holds at most one bet window in BetWnd. A click on
 * either button closes any visible window and builds a new one. When the hosting window moves, the
 * open bet window is closed rather than moved along.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TorroRex.Views
{
    public partial class BetBtnLayout : UserControl
    {
        /// <summary>
        /// Holds the bet window last opened. It is set to null after a close, so the next click
        /// builds a new one.
        /// </summary>
        private BetWindow BetWnd = null;

        public BetBtnLayout()
        {
            InitializeComponent();
            this.DataContext = ViewModel.GambleViewModel.Instance();
        }

        #region 竞猜按钮

        private void BetAButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Live Room/quiz/Bohnanza");
                GarteNo.LogUtility.MainLog.Info("BetA Button Clicked");

                Model.LocalGambleInfo info = ViewModel.GambleViewModel.Instance().CurGambleInfo;
                // An id of zero or below means side A has no usable data, so no window is opened.
                if (info == null || info.UnitAId <= 0)
                {
                    GarteNo.LogUtility.MainLog.Error("GambleInfo Is Invaild");
                    return;
                }

                // Closes a window that is still open for either side, so only one bet window
                // exists at a time.
                if (BetWnd != null && BetWnd.IsVisible)
                {
                    BetWnd.Close();
                    BetWnd = null;
                }

                Window OwnerWnd = Window.GetWindow(this);
                // Every path reaching this point passes this test, because BetWnd is now either
                // null or hidden. Each click therefore builds a new BetWindow.
                if (BetWnd == null || !BetWnd.IsVisible)
                {
                    BetWnd = new BetWindow();
                    BetWnd.Owner = OwnerWnd;
                    // Manual placement makes the Left and Top set below take effect.
                    BetWnd.WindowStartupLocation = WindowStartupLocation.Manual;
                }

                // Worked example: an owner at Left 100, Top 300 and a bet window of Height 200
                // give Left 95 and Top 105. The window sits above the owner's top edge and
                // overlaps it by 5 units.
                BetWnd.Left = OwnerWnd.Left - 5;
                BetWnd.Top = OwnerWnd.Top - BetWnd.Height + 5;
                // Initialize has to run before Show, because BetWindow reads these values in its
                // Loaded handler.
                BetWnd.Initialize(info.UnitAId, info.UnitAName, info.UnitAOdd);
                BetWnd.Show();

                GarteNo.LogUtility.MainLog.Info("BetA Button Finished");
            }
            catch (Exception ex)
            {
                // A failure is only logged at Fatal level, and the click then has no other effect.
                string err = string.Format("BetA Button Click Exception:{0}", ex.Message);
                GarteNo.LogUtility.MainLog.Fatal(err);
            }
        }

        /// <summary>
        /// Same flow as side A, but with side B's id, name and odds.
        /// </summary>
        private void BetBButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Live Room/quiz/Bohnanza");

                GarteNo.LogUtility.MainLog.Info("BetB Button Clicked");

                Model.LocalGambleInfo info = ViewModel.GambleViewModel.Instance().CurGambleInfo;
                if (info == null || info.UnitBId <= 0)
                {
                    GarteNo.LogUtility.MainLog.Error("GameUnitBInfo Is Invaild");
                    return;
                }

                if (BetWnd != null && BetWnd.IsVisible)
                {
                    BetWnd.Close();
                    BetWnd = null;
                }

                Window OwnerWnd = Window.GetWindow(this);
                if (BetWnd == null || !BetWnd.IsVisible)
                {
                    BetWnd = new BetWindow();
                    BetWnd.Owner = OwnerWnd;
                    BetWnd.WindowStartupLocation = WindowStartupLocation.Manual;
                }
                BetWnd.Left = OwnerWnd.Left - 5;
                BetWnd.Top = OwnerWnd.Top - BetWnd.Height + 5;
                BetWnd.Initialize(info.UnitBId, info.UnitBName, info.UnitBOdd);
                BetWnd.Show();

                GarteNo.LogUtility.MainLog.Info("BetB Button Finished");
            }
            catch (Exception ex)
            {
                string err = string.Format("BetB Button Click Exception:{0}", ex.Message);
                GarteNo.LogUtility.MainLog.Fatal(err);    
            }
        }

        #endregion

        #region 处理竞猜窗口的Show和Hide

        /// <summary>
        /// Hooks the moves of the hosting window. GetWindow returns null when the control is not
        /// hosted in a window, and then nothing is hooked.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Window MainWnd = Window.GetWindow(this);
                if (MainWnd != null)
                {
                    MainWnd.LocationChanged += new EventHandler(MainWnd_LocationChanged);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Closes the bet window instead of moving it, so it does not stay behind at the old
        /// position.
        /// </summary>
        private void MainWnd_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                if (BetWnd != null && BetWnd.IsVisible)
                {
                    BetWnd.Close();
                    BetWnd = null;
                }
            }
            catch (Exception ex)
            {

            }
        }

        #endregion
    }
}
