// Stand-in for FFME's MediaElement. The media engine is a renderer and is not rebuilt: this control decodes
// nothing and hands what WPF's own MediaElement can play (files, http) to it. Every element registers with
// MediaManager when it is created.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Threading;
using FFmpeg.AutoGen;
using Unosquare.FFME.Common;

namespace Unosquare.FFME;

public class MediaElement : ContentControl, INotifyPropertyChanged
{
    private readonly System.Windows.Controls.MediaElement _player = new()
    {
        LoadedBehavior = MediaState.Manual,
        UnloadedBehavior = MediaState.Manual
    };

    private readonly DispatcherTimer _frames = new() { Interval = TimeSpan.FromMilliseconds(40) };
    private Uri _source;
    private bool _isOpen;
    private bool _isOpening;

    public MediaElement()
    {
        Content = _player;
        _player.MediaOpened += (_, _) =>
        {
            VideoStreamIndex = _player.HasVideo ? 0 : -1;
            IsOpening = false;
            IsOpen = true;
            IsPlaying = true;
            _frames.Start();
            MediaOpened?.Invoke(this, new MediaOpenedEventArgs(Info()));
        };
        _player.MediaFailed += (_, e) =>
        {
            CloseCore();
            MessageLogged?.Invoke(this, new MediaLogMessageEventArgs(MediaLogMessageType.Error, e.ErrorException.Message));
            MediaFailed?.Invoke(this, new MediaFailedEventArgs(e.ErrorException));
        };
        _player.MediaEnded += (_, _) => CloseCore();
        _frames.Tick += (_, _) => RenderingVideo?.Invoke(this, new RenderingVideoEventArgs());
        MediaManager.Register(this);
    }

    public static event EventHandler<MediaLogMessageEventArgs> FFmpegMessageLogged;

    public event EventHandler<MediaOpenedEventArgs> MediaOpened;
    public event EventHandler<MediaOpenedEventArgs> MediaChanged;
    public event EventHandler MediaClosed;
    public event EventHandler<MediaFailedEventArgs> MediaFailed;
    public event EventHandler<MediaLogMessageEventArgs> MessageLogged;
    public event EventHandler AudioDeviceStopped;
    public event EventHandler<RenderingVideoEventArgs> RenderingVideo;
    public event PropertyChangedEventHandler PropertyChanged;

    public bool IsOpen
    {
        get => _isOpen;
        private set => Set(ref _isOpen, value);
    }

    public bool IsOpening
    {
        get => _isOpening;
        private set => Set(ref _isOpening, value);
    }

    public bool IsPlaying { get; private set; }

    public bool IsMuted
    {
        get => _player.IsMuted;
        set => _player.IsMuted = value;
    }

    public int VideoStreamIndex { get; private set; } = -1;

    /// <summary>
    /// These run on the element's dispatcher, so callers on other threads may use them.
    /// </summary>
    public Task<bool> Open(Uri uri) => Dispatcher.InvokeAsync(() =>
    {
        _source = uri;
        IsOpening = true;
        _player.Source = uri;
        _player.Play();
        return true;
    }).Task;

    public Task<bool> Close() => Dispatcher.InvokeAsync(() =>
    {
        _source = null;
        CloseCore();
        return true;
    }).Task;

    /// <summary>
    /// Applies MediaManager.SelectedOptions to the open media. WPF's player keeps its own audio track, so
    /// only the chosen video stream is taken over.
    /// </summary>
    public Task<bool> ChangeMedia() => Dispatcher.InvokeAsync(() =>
    {
        if (!IsOpen) return false;
        if (MediaManager.SelectedOptions.VideoStreamIndex >= 0 && _player.HasVideo)
        {
            VideoStreamIndex = MediaManager.SelectedOptions.VideoStreamIndex;
        }
        MediaChanged?.Invoke(this, new MediaOpenedEventArgs(Info()));
        return true;
    }).Task;

    private void CloseCore()
    {
        var wasOpen = IsOpen || IsOpening;
        _frames.Stop();
        _player.Stop();
        _player.Close();
        IsPlaying = false;
        IsOpening = false;
        IsOpen = false;
        if (wasOpen) MediaClosed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// WPF's player tells only whether there is a video and an audio track: they become streams 0 and 1.
    /// </summary>
    private MediaInfo Info()
    {
        var streams = new Dictionary<int, StreamInfo>();
        if (_player.HasVideo)
        {
            streams[0] = new StreamInfo
            {
                StreamIndex = 0,
                CodecType = AVMediaType.AVMEDIA_TYPE_VIDEO,
                PixelWidth = _player.NaturalVideoWidth,
                PixelHeight = _player.NaturalVideoHeight
            };
        }
        if (_player.HasAudio)
        {
            streams[1] = new StreamInfo { StreamIndex = 1, CodecType = AVMediaType.AVMEDIA_TYPE_AUDIO };
        }
        return new MediaInfo { MediaSource = _source?.ToString(), Streams = streams };
    }

    private void Set(ref bool field, bool value, [CallerMemberName] string name = null)
    {
        if (field == value) return;
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
