/*
 * Search-result control for a game. A click sends the game's id and name to the game page through
 * CenterUtility.NavToPage.
 */
using GalaSoft.MvvmLight;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace DaldeVio.Audience.SubSearch
{
    public partial class GameCtrl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        public GameCtrl()
        {
            this.InitializeComponent();
        }

        private void GameNav_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked element's Tag must be an SSGameInfo; otherwise the click does
                // nothing.
                ZENTERIX.SSGameInfo si = (sender as FrameworkElement)?.Tag as ZENTERIX.SSGameInfo;
                if (si != null)
                {
                    // Id 12 with name "Chess" gives "12#Chess". AudiencePage splits at the first
                    // '#', so a name that contains '#' still yields the right id.
                    String sParam = si.iGameId.ToString() + "#" + si.sGameName;
                    CenterUtility.NavToPage(typeof(DaldeVio.Audience.SubGame.GamePage), sParam);
                }
            }
            catch { }
        }
    }
}
