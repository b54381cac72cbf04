// Stand-in for the outside player assembly Zenterix.Com.WPFLib: the video control (a native renderer in the
// real library). It shows no picture; its MediaPlayer keeps the state that the callers drive.
using System.Windows.Controls;
using Zenterix.Com.AvPlay;

namespace Zenterix.Com.WPFLib
{
    public class AvControl : UserControl
    {
        public AvMediaPlayer MediaPlayer { get; } = new AvMediaPlayer();
    }
}
