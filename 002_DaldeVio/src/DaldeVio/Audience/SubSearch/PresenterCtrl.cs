/*
 * Search-result control for a presenter. Pressing the mouse on an element whose Tag is an
 * SSPresenterInfo opens that presenter's live room through CenterUtility.NavToPlay.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace DaldeVio.Audience.SubSearch
{
    /// <summary>
    /// PresenterCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class PresenterCtrl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        public PresenterCtrl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// No mouse button is checked, so any button press starts playback.
        /// </summary>
        private void Presenter_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                ZENTERIX.SSPresenterInfo si = (sender as FrameworkElement)?.Tag as ZENTERIX.SSPresenterInfo;
                if (si != null)
                {
                    // The search fields are mapped onto the play request: lTid becomes the
                    // channel, lSid the subchannel, lPresenterId the uid and sLiveIntro the
                    // description.
                    CenterUtility.NavToPlay(new ZENTERIX.GameLiveInfo()
                    {
                        lUid = si.lPresenterId,
                        lChannelId = si.lTid,
                        lSubchannel = si.lSid,
                        sNick = si.sNickName,
                        sGameName = si.sGameName,
                        sLiveDesc = si.sLiveIntro,
                        sAvatarUrl = si.sAvatarUrl,
                    });
                }
            }
            catch { }
        }
    }
}
