// Stand-in for FFME's MediaManager, doing its real work: it keeps every MediaElement and the selected one,
// relays the selected element's events, opens streams with the MediaData that plays them and reopens them.
// The engine's measures (bit rates) stay at zero, since the stand-in decodes nothing.
using Unosquare.FFME.Common;

namespace Unosquare.FFME;

public sealed class MediaManager
{
    private static readonly List<MediaElement> _allMedia = [];
    private static MediaData _associatedData;
    private static Uri _associatedUrl;

    public delegate void MediaElementChangedEventHandler(MediaManager manager, MediaElementChangedEventArgs args);

    public static event MediaElementChangedEventHandler OnMediaElementChanging;
    public static event Action<MediaOpenedEventArgs> OnMediaChanged;
    public static event Action OnMediaClosed;
    public static event Action<RenderingAudioEventArgs> OnMediaRenderingAudio;
    public static event Action<RenderingVideoEventArgs> OnMediaRenderingVideo;

    public static MediaManager Instance { get; } = new();

    public static IReadOnlyList<MediaElement> AllMedia => _allMedia;

    public static MediaElement SelectedMedia { get; private set; }

    /// <summary>
    /// The streams that the next ChangeMedia takes.
    /// </summary>
    public static MediaOptions SelectedOptions { get; } = new();

    /// <summary>
    /// Whether the engine's own stream information is shown.
    /// </summary>
    public static bool IsInfoShown { get; private set; }

    public bool IsRecoding { get; set; }

    public bool UseNoBufferMode { get; set; }

    /// <summary>
    /// Reopens the stream after the selected element fails.
    /// </summary>
    public bool AutoReloadMedia { get; set; }

    public double VideoBitRate { get; internal set; }

    public double AudioBitRate { get; internal set; }

    public double DecodingBitRate { get; internal set; }

    public static void ToggleInfo() => IsInfoShown = !IsInfoShown;

    /// <summary>
    /// Opens the url on the selected element and keeps data as the stream that plays there.
    /// </summary>
    public static Task Open(Uri url, MediaData data)
    {
        _associatedData = data;
        _associatedUrl = url;
        return SelectedMedia.Open(url);
    }

    public static Task Close()
    {
        _associatedData = null;
        _associatedUrl = null;
        return SelectedMedia?.Close() ?? Task.CompletedTask;
    }

    /// <summary>
    /// Reopens the playing stream when data is the one that plays it, so that edits to it take effect.
    /// </summary>
    public static Task ReloadAssociatedMedia(MediaData data)
        => ReferenceEquals(data, _associatedData) && data.TryFormatURL(out var url) ? Open(url, data) : Task.CompletedTask;

    internal static void Register(MediaElement media)
    {
        _allMedia.Add(media);
        media.MediaOpened += (s, e) => { if (s == SelectedMedia) OnMediaChanged?.Invoke(e); };
        media.MediaChanged += (s, e) => { if (s == SelectedMedia) OnMediaChanged?.Invoke(e); };
        media.MediaClosed += (s, _) => { if (s == SelectedMedia) OnMediaClosed?.Invoke(); };
        media.RenderingVideo += (s, e) => { if (s == SelectedMedia) OnMediaRenderingVideo?.Invoke(e); };
        media.MediaFailed += async (s, _) =>
        {
            if (s != SelectedMedia || !Instance.AutoReloadMedia || _associatedUrl is not { } url) return;
            await Task.Delay(TimeSpan.FromSeconds(1));
            if (url == _associatedUrl) await media.Open(url);
        };

        if (SelectedMedia is null)
        {
            OnMediaElementChanging?.Invoke(Instance, new MediaElementChangedEventArgs(null, media));
            SelectedMedia = media;
        }
    }

    public sealed class MediaElementChangedEventArgs(MediaElement oldElement, MediaElement newElement) : EventArgs
    {
        public MediaElement OldElement { get; } = oldElement;

        public MediaElement NewElement { get; } = newElement;
    }

    public sealed class MediaOptions
    {
        public int AudioStreamIndex { get; set; } = -1;

        public int VideoStreamIndex { get; set; } = -1;
    }
}
