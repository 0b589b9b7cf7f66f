// Stand-in for the Windows Runtime (the UWP host): Windows.UI.Xaml.Controls.MediaElement plays
// nothing; it keeps the audio category it was given.
using Windows.Storage.Streams;

namespace Windows.UI.Xaml.Media
{
    public enum AudioCategory { Alerts = 4 }
}

namespace Windows.UI.Xaml.Controls
{
    public sealed class MediaElement
    {
        public MediaElement()
        {
        }

        public Windows.UI.Xaml.Media.AudioCategory AudioCategory { get; set; }

        public void SetSource(IRandomAccessStream stream, string mimeType)
        {
        }

        public void Play()
        {
        }
    }
}
