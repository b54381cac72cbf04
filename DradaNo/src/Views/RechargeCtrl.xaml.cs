/*
 * Opens a modal recharge window from a button click, but only after the IsFuncLogin delegate
 * supplied by the host returns true.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DradaNo.Views
{
    /// <summary>
    /// ¢ o³żctrl.xaml µÄ½»»„æßæŗø
    /// </summary>
    public partial class RechargeCtrl : UserControl
    {
        #region ÓņŗÆŹż ║ÆŪ´ė╩

        /// <summary>
        /// µ«┬╝ė╬ś„Ž¹ ╦žŽ„│ĪņŻ
        /// </summary>
        public Func<bool> IsFuncLogin { get; set; }
        
        #endregion

        #region įđ╣╣╣Ī│╠
        /// <summary>
        /// ╣╣įņ│╠Žļ
        /// </summary>
        public RechargeCtrl()
        {
            InitializeComponent();
        }
        #endregion

        #region Š¦ĮĒŲ„įÓ╣Š║»╩²
        private void RechargeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An unassigned IsFuncLogin counts as false, so clicks do nothing until the
                // delegate is set.
                if (IsFuncLogin == null ? false : IsFuncLogin.Invoke())
                {
                    RechargeWnd wnd = new RechargeWnd();
                    // The owner is set before ShowDialog so the dialog stays attached to the
                    // application's main window.
                    wnd.Owner = Application.Current.MainWindow;
                    wnd.ShowDialog();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
   }
}
