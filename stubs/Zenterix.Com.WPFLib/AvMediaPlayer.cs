// Stand-in for the outside player assembly (namespace Zenterix.Com.AvPlay): the media player behind
// AvControl. Nothing is decoded; Play/Pause/Stop and the volume only change its state.
using System;
using System.IO;

namespace Zenterix.Com.AvPlay
{
    public class VlcLibDirectoryNeededEventArgs : EventArgs
    {
        public DirectoryInfo VlcLibDirectory { get; set; }
    }

    public class AvAudio
    {
        public int Volume { get; set; } = 100;
    }

    public class AvMediaPlayer
    {
        public event EventHandler<VlcLibDirectoryNeededEventArgs> VlcLibDirectoryNeeded;

        public AvAudio Audio { get; } = new AvAudio();
        public DirectoryInfo VlcLibDirectory { get; private set; }
        public Uri Source { get; private set; }
        public string[] Options { get; private set; }
        public bool IsPlaying { get; private set; }

        /// <summary>Asks the host where the native libraries are, as the real player does when it starts.</summary>
        public void EndInit()
        {
            VlcLibDirectoryNeededEventArgs e = new VlcLibDirectoryNeededEventArgs();
            VlcLibDirectoryNeeded?.Invoke(this, e);
            VlcLibDirectory = e.VlcLibDirectory;
        }

        public void Play()
        {
            IsPlaying = Source != null;
        }

        public void Play(Uri uri, params string[] options)
        {
            Source = uri;
            Options = options;
            IsPlaying = true;
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        public void Stop()
        {
            IsPlaying = false;
        }
    }
}
