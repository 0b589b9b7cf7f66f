// Stand-in for the Windows Runtime (the UWP host): Windows.UI.Xaml.Controls.MediaElement plays
// nothing; it keeps what it was asked (the source's content type, the audio category, the plays).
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

        /// <summary>The content type of the last source set (the stand-in's record).</summary>
        public string SourceContentType { get; private set; }

        /// <summary>How many times Play was asked (the stand-in's record).</summary>
        public int PlayCount { get; private set; }

        public void SetSource(IRandomAccessStream stream, string mimeType)
        {
            SourceContentType = mimeType;
        }

        public void Play()
        {
            PlayCount++;
        }
    }
}
