/*
 * Acts as the top-level view model of the player window. It owns the control panel, visualisation
 * and playlist child view models, exposes observable UI state, and turns commands into calls on
 * FFME.MediaManager and its selected MediaElement. Construction sets the version, user agent,
 * stream formats and network interface list. OnApplicationLoaded must then run once to load recent
 * URLs and hook the media events. Play turns several input shapes into a MediaData, records the
 * address and opens the formatted URL; open and change events then feed UpdateMediaInfo, while
 * closing the media clears the lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Unosquare.FFME;
using Unosquare.FFME.Common;
using Microsoft.Win32;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using SolmeRel.Controls;
using SolmeRel.Inputs;
using SolmeRel.Models;
using SolmeRel.Services;
using System.IO;
using System.Threading.Tasks;
using FFME = Unosquare.FFME;

namespace SolmeRel.ViewModels
{
    public sealed partial class RootViewModel : BaseViewModel
    {
        /// <summary>
        /// Throttle for UpdateInterfaces: a call less than two seconds after the last accepted scan
        /// returns without rescanning adapters.
        /// </summary>
        static readonly TimeSpan MinimalNetworkInterfaceUpdatePeriod = TimeSpan.FromSeconds(2);
        /// <summary>
        /// Maximum number of entries SaveLastUrl keeps in LastURLs; entries past the tenth are
        /// dropped from the end.
        /// </summary>
        const int LastURLLimit = 10;

        /// <summary>
        /// Time of the last accepted interface scan; it starts at DateTime.MinValue, so the first
        /// call from InitializeModel always scans.
        /// </summary>
        DateTime _lastInterfaceUpdateTime;

        /// <summary>
        /// Recent addresses, newest first; it stays null until OnApplicationLoaded creates it, and
        /// Play relies on that having happened.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<string> lastURLs;
        [ObservableProperty]
        Visibility bitrateChartVisibility = Visibility.Collapsed;
        [ObservableProperty]
        StreamInfo videoStream;
        [ObservableProperty]
        MediaInfo mediaInfo;
        /// <summary>
        /// Holds only programs that have both an audio and a video stream, as filtered by
        /// UpdateMediaInfo; it is null when the media reports no programs.
        /// </summary>
        [ObservableProperty]
        IList<ProgramInfo> programs;
        [ObservableProperty]
        IList<StreamInfo> audioStreams;
        [ObservableProperty]
        IList<string> networkInterfaces;
        [ObservableProperty]
        IList<string> streamFormats;
        [ObservableProperty]
        Visibility playListVisibility = Visibility.Collapsed;
        [ObservableProperty]
        Visibility infoVisibility = Visibility.Hidden;
        /// <summary>
        /// Hidden while media is open or opening and visible otherwise, driven by a watcher set up
        /// in InitMedia.
        /// </summary>
        [ObservableProperty]
        Visibility logoVisibility;
        [ObservableProperty]
        Visibility progressVisibility = Visibility.Hidden;
        [ObservableProperty]
        IDictionary<string, string> requestOptions;
        [ObservableProperty]
        bool isWindowTopmost;
        /// <summary>
        /// Kept only when the assembly has no version; otherwise InitializeModel overwrites it.
        /// </summary>
        [ObservableProperty]
        string version = "1.0.0.0.0";

        /// <summary>
        /// Guards OnApplicationLoaded so the event handlers and the LastURLs collection are set up
        /// only once.
        /// </summary>
        bool  isApplicationLoaded;

        public RootViewModel()
        {
            InitializeModel();

            // Each child view model is given this instance.
            ControlPanelViewModel = new(this);
            VisualisationModel = new(this);
            PlayListViewModel = new(this);
        }

        public ControlPanelViewModel ControlPanelViewModel
        {
            get;
            private set;
        }

        public VisualisationModel VisualisationModel
        {
            get;
            private set;
        }

        public PlayListViewModel PlayListViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads MediaManager.SelectedMedia on every access rather than caching it.
        /// </summary>
        public static MediaElement Media => FFME.MediaManager.SelectedMedia;

        [RelayCommand]
        internal void StopOrPlay()
        {
            // Branches on the playback state of the selected media; the actual stop or play is
            // delegated to the control panel.
            if (FFME.MediaManager.SelectedMedia.IsPlaying)
            {
                ControlPanelViewModel.Stop();
            }
            else
            {
                ControlPanelViewModel.Play(); 
            }
        }

        [RelayCommand]
        internal static void EnterFullscreen()
        {
            var window = Application.Current.MainWindow;
            // Resize is disabled while fullscreen and enabled again on leaving it.
            window.ResizeMode = ResizeMode.NoResize;

            // Only a normal window is maximized; a minimized window keeps its state but still
            // loses resizing.
            if (window.WindowState is WindowState.Normal)
            {
                window.WindowState = WindowState.Maximized;
            }
        }

        [RelayCommand]
        internal static void ExitFullscreen()
        {
            var window = Application.Current.MainWindow;
            window.ResizeMode = ResizeMode.CanResize;

            if (window.WindowState is WindowState.Maximized)
            {
                window.WindowState = WindowState.Normal;
            }
        }

        [RelayCommand]
        internal static void ToggleFullscreen()
        {
            var window = Application.Current.MainWindow;
            // Minimized and any other state go to Normal, so toggling a minimized window restores
            // it rather than maximizing it; ResizeMode is left unchanged here.
            window.WindowState = window.WindowState switch
            {
                WindowState.Normal => WindowState.Maximized,
                WindowState.Maximized => WindowState.Normal,
                WindowState.Minimized => WindowState.Normal,
                _ => WindowState.Normal,
            };
        }

        [RelayCommand]
        internal void TogglePlayList()
        {
            // Hidden and Collapsed both become Visible, so after the first toggle the list is only
            // ever Visible or Collapsed.
            PlayListVisibility = PlayListVisibility switch
            {
                Visibility.Visible => Visibility.Collapsed,
                Visibility.Hidden => Visibility.Visible,
                Visibility.Collapsed => Visibility.Visible,
                _ => Visibility.Visible,
            };
        }

        [RelayCommand]
        internal void ToggleInformation()
        {
            FFME.MediaManager.ToggleInfo();
            // Visible becomes Hidden and any other value becomes Visible; the MediaManager info
            // toggle runs first and is not checked against this flag.
            InfoVisibility = InfoVisibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
        }

        [RelayCommand]
        internal static void ToggleIsRecording()
        {
            // Flips the recording flag on the shared MediaManager instance.
            FFME.MediaManager.Instance.IsRecoding = !FFME.MediaManager.Instance.IsRecoding;
        }

        [RelayCommand]
        internal static async void SwitchAudioStream(object stream)
        {
            if (stream is StreamInfo streamInfo)
            {
                // Only the audio index changes in the selected options; as an async void command,
                // nothing awaits the ChangeMedia that follows.
                FFME.MediaManager.SelectedOptions.AudioStreamIndex = streamInfo.StreamIndex;
                await FFME.MediaManager.SelectedMedia.ChangeMedia();
            }
        }

        [RelayCommand]
        internal static async void SwitchProgram(object program)
        {
            if (program is ProgramInfo programInfo)
            {
                // A program is switched to only if it has at least one video and one audio stream,
                // and the first of each kind is chosen; streams [audio 3, video 1, audio 4] give
                // video index 1 and audio index 3.
                var videoStream = programInfo.Streams.FirstOrDefault(it => it.CodecType == FFmpeg.AutoGen.AVMediaType.AVMEDIA_TYPE_VIDEO);
                if (videoStream is null) return;
                var audioStream = programInfo.Streams.FirstOrDefault(it => it.CodecType == FFmpeg.AutoGen.AVMediaType.AVMEDIA_TYPE_AUDIO);
                if (audioStream is null) return;

                var mediaOptions = FFME.MediaManager.SelectedOptions;
                mediaOptions.VideoStreamIndex = videoStream.StreamIndex;
                mediaOptions.AudioStreamIndex = audioStream.StreamIndex;
                await FFME.MediaManager.SelectedMedia.ChangeMedia();
            }
        }

        [RelayCommand]
        internal static void CaptureSnapshot()
        {
            // Renders the whole main window, not only the video, at 96 DPI so one bitmap pixel
            // matches one device-independent unit; a width of 800.6 truncates to 800.
            static RenderTargetBitmap TakeSnapshot()
            {
                Window window = Application.Current.MainWindow ?? throw new ArgumentNullException(nameof(window));
                var width = (int)window.ActualWidth;
                var height = (int)window.ActualHeight;
                var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(window);
                return bitmap;
            }

            static void SaveSnapshot(RenderTargetBitmap bitmap, string fileName, string folderPath)
            {
                var pngEncoder = new PngBitmapEncoder();
                pngEncoder.Frames.Add(BitmapFrame.Create(bitmap));

                if (!Directory.Exists(fileName))
                {
                    Directory.CreateDirectory(folderPath);
                }

                string filePath = Path.Combine(folderPath, fileName);
                // An existing file gets a " (n)" suffix with n from 0 up to SimilarSnapshotLimit -
                // 1. The suffix goes before the ".png" extension, e.g. "Picture_x (0).png". When
                // every candidate exists the snapshot is not saved.
                if (File.Exists(filePath))
                {
                    // index is declared outside the loop so that after it ends it equals
                    // SimilarSnapshotLimit exactly when no free name was found.
                    int index = 0;
                    for (; index < Constants.SimilarSnapshotLimit; index++)
                    {
                        filePath = Path.Combine(folderPath, $"{Path.GetFileNameWithoutExtension(fileName)} ({index}){Path.GetExtension(fileName)}");
                        if (!File.Exists(filePath))
                        {
                            break;
                        }
                    }
                    if (index >= Constants.SimilarSnapshotLimit)
                    {
                        return;
                    }
                }
                // The stream is disposed when the method returns, after the encoder has written
                // the PNG.
                using var fileStream = new FileStream(filePath, FileMode.Create);
                pngEncoder.Save(fileStream);
            }

            var folderPath = Constants.SnapshotPath;
            var renderTargetBitmap = TakeSnapshot();
            // The default name uses local time to the second, so two snapshots in the same second
            // share a name and the second one gets a numbered suffix.
            var fileName = $"Picture_{DateTime.Now:yyyyMMdd_HHmmss}.png";

            // Holding Constants.Key_ForceManualInput opens a save dialog instead of saving
            // directly; cancelling it abandons the snapshot entirely, including the clipboard
            // copy.
            if (Keyboard.IsKeyDown(Constants.Key_ForceManualInput))
            {
                var dialog = new SaveFileDialog
                {
                    Filter = "PNG Image|*.png",
                    FileName = fileName,
                    InitialDirectory = folderPath
                };
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    // SafeFileName holds only the name, and the folder is split from the full path
                    // so SaveSnapshot can recombine them and add a suffix.
                    fileName = dialog.SafeFileName;
                    folderPath = Path.GetDirectoryName(dialog.FileName) ?? throw new ArgumentNullException(nameof(dialog.FileName));
                }
                else
                {
                    return;
                }
            }
            SaveSnapshot(renderTargetBitmap, fileName, folderPath);
            // The clipboard gets the image even when SaveSnapshot returned without writing because
            // every suffixed name was taken.
            Clipboard.SetImage(renderTargetBitmap);

            // The key is read after saving; errors from starting Explorer are swallowed and do not
            // affect the saved file.
            if (Keyboard.IsKeyDown(Constants.Key_OpenSnapshotFolder))
            {
                try
                {
                    System.Diagnostics.Process.Start("explorer.exe", folderPath);
                }
                catch { }
            }
        }

        [RelayCommand]
        internal static void ChooseChannel()
        {
            Window chooseProgramWindow = new ChooseProgramDialog
            {
                Owner = Application.Current.MainWindow
            };
            // ShowDialog is modal and blocks until the dialog closes.
            chooseProgramWindow.ShowDialog();
        }

        [RelayCommand]
        internal static void ChooseAudioStream()
        {
            Window chooseAudioStreamWindow = new ChooseAudioStreamDialog
            {
                Owner = Application.Current.MainWindow
            };
            chooseAudioStreamWindow.ShowDialog();
        }

        /// <summary>
        /// Command entry point that always shows the warning for an address that cannot be
        /// formatted.
        /// </summary>
        [RelayCommand]
        public async void Play(object item)
        {
            await Play(item, true);
        }
        /// <summary>
        /// Overload that lets callers suppress the invalid-address warning.
        /// </summary>
        public async Task Play(object item, bool showWarning)
        {
            if (item is null) return;

            MediaData mediaData;
            // A Uri or string gets a new MediaData with the configured user agent; a playlist item
            // or MediaData is used as given; a two-element tuple must hold a Uri then a MediaData,
            // and the address is written into that MediaData. Any other type returns without
            // action.
            switch (item)
            {
                case Uri url:
                    mediaData = new(Configuration.UserAgent)
                    {
                        Address = url.ToString()
                    };
                    break;
                case PriroVikListItem playListItem:
                    mediaData = playListItem.Data;
                    break;
                case MediaData md:
                    mediaData = md;
                    break;
                case ITuple { Length: 2 } tuple:
                    {
                        if (tuple[0] is not Uri { } address) return;
                        if (tuple[1] is not MediaData md) return;
                        mediaData = md;
                        mediaData.Address = address.ToString();
                    }
                    break;
                case string url:
                    mediaData = new(Configuration.UserAgent)
                    {
                        Address = url
                    };
                    break;
                default:
                    return;
            }

            // "rtmp live" is one of the StreamFormats entries; choosing it always shows the
            // warning and returns before the address is recorded.
            if (mediaData.Format == "rtmp live")
            {
                WarnInvalidUri("...Or to be exact, currently RTMP Live_flv format is not supported by FFME itself.");
                return;
            }

            // The address is saved before validation, so one that fails TryFormatURL still appears
            // in LastURLs.
            SaveLastUrl(mediaData.Address);

            if (!mediaData.TryFormatURL(out var url2))
            {
                if (showWarning)
                {
                    WarnInvalidUri(mediaData.FormatRawURL());
                }
                return;
            }
            // The formatted URL is opened together with the MediaData that carries its options.
            await FFME.MediaManager.Open(url2, mediaData);
        }

        internal void InitializeModel()
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            // Without a version number the default Version value is kept.
            Version = version?.ToString() ?? Version;

            Configuration.UserAgent = version is null ? Configuration.DefaultUserAgent : Configuration.DefaultUserAgent + " " + version.ToString();

            // These strings are matched literally elsewhere; Play compares Format against "rtmp
            // live".
            StreamFormats = new List<string>()
            {
                "Format auto",
                "mpegts udp",
                "mpegts srt",
                "rtsp multicast",
                "rtsp over tcp",
                "rtsp over udp",
                "rtmp live",
            };

            UpdateInterfaces();
        }

        internal void UpdateInterfaces()
        {
            var now = DateTime.Now;
            if (now - _lastInterfaceUpdateTime < MinimalNetworkInterfaceUpdatePeriod)
            {
                return;
            }
            _lastInterfaceUpdateTime = now;

            var networkInterfaces = new List<string>()
            {
                "interface (none)"
            };

            // Only Wi-Fi and Ethernet adapters are listed, whatever their operational status, and
            // only their IPv4 unicast addresses; an adapter with two IPv4 addresses gives two
            // entries after the fixed "interface (none)" entry.
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType is NetworkInterfaceType.Wireless80211 or NetworkInterfaceType.Ethernet)
                {
                    foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            networkInterfaces.Add(address.Address.ToString());
                        }
                    }
                }
            }
            // A new list replaces the old one, so the property change notification fires.
            NetworkInterfaces = networkInterfaces;
        }

        internal void OnApplicationLoaded()
        {
            if (isApplicationLoaded) return;
            ControlPanelViewModel.OnApplicationLoaded();
            VisualisationModel.OnApplicationLoaded();
            PlayListViewModel.OnApplicationLoaded();

            // LastURLs is rebuilt from stored configuration; every later add, insert or remove
            // writes the whole collection back, so one SaveLastUrl call may save several times.
            LastURLs = new(ConfigurationService.Instance.GetLastURLs());
            LastURLs.CollectionChanged += (sender, e) =>
            {
                ConfigurationService.Instance.SetLastURLs(LastURLs);
            };

            // Media events are hooked only here, so they are attached once, to the media selected
            // at load time.
            InitMedia(FFME.MediaManager.SelectedMedia);

            isApplicationLoaded = true;
        }

        internal void UpdateMediaInfo(MediaInfo mediaInfo)
        {
            IList<StreamInfo> audioStreams = new List<StreamInfo>();

            // Keep only programs with both audio and video; the audio streams are taken from the program
            // that holds the current video stream
            var programs = mediaInfo.Programs?.Where(programInfo => programInfo.Streams.Any(it => it.CodecType == FFmpeg.AutoGen.AVMediaType.AVMEDIA_TYPE_AUDIO)
                && programInfo.Streams.Any(it => it.CodecType == FFmpeg.AutoGen.AVMediaType.AVMEDIA_TYPE_VIDEO))
                .ToList();

            var media = FFME.MediaManager.SelectedMedia;
            if (programs is not null && programs.Count > 0)
            {
                // The program holding the current video stream index supplies the audio list; if
                // no program holds it, audioStreams stays empty even though programs exist.
                var program = programs.Where(it => it.Streams.Any(st => st.StreamIndex == media.VideoStreamIndex))
                                           .FirstOrDefault();
                if (program is not null)
                {
                    audioStreams = program.Streams.Where(it => it.CodecType == FFmpeg.AutoGen.AVMediaType.AVMEDIA_TYPE_AUDIO)
                                                  .ToList();
                }
                
            }
            else
            {
                // With no usable program information, every audio stream of the media is offered.
                audioStreams = mediaInfo.Streams.Where(it => it.Value.CodecType == FFmpeg.AutoGen.AVMediaType.AVMEDIA_TYPE_AUDIO)
                                                .Select(it => it.Value)
                                                .ToList();
            }

            // Update UI variables
            UI(() =>
            {
                // A negative index means no video stream is selected; the first entry of Streams
                // is shown instead, or null when there are none.
                if (media.VideoStreamIndex <= -1)
                {
                    VideoStream = mediaInfo.Streams.Count > 0 ? mediaInfo.Streams.First().Value : null;
                }
                else
                {
                    // Streams is keyed by stream index, so the selected index is looked up
                    // directly.
                    VideoStream = mediaInfo.Streams[media.VideoStreamIndex];
                }
                MediaInfo = mediaInfo;
                Programs = programs;
                AudioStreams = audioStreams;
            });
        }

        /// <summary>
        /// The message is built from localized strings; the exception text follows a blank line and
        /// is empty when none is passed.
        /// </summary>
        internal static void WarnInvalidUri(string rawUri, Exception? exception = null)
        {
                MessageBox.Show(
                    Application.Current.MainWindow,
                    $"{LocalizationResourceManager.Current.GetValue("InvalidUrl")}: \n{rawUri}\n\n{exception}",
                    LocalizationResourceManager.Current.GetValue("Error"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
        }

        void SaveLastUrl(string url)
        {
            if (LastURLs.Count == 0)
            {
                LastURLs.Add(url);
            }
            else
            {
                // The newest address goes to the front, later copies of it are removed, and the
                // list is trimmed from the end; ["a","b"] with "b" saved becomes ["b","a"].
                LastURLs.Insert(0, url);
                for (int index = 1; index < LastURLs.Count; index++)
                {
                    if (url.Equals(LastURLs[index]))
                    {
                        LastURLs.RemoveAt(index);
                    }
                }
                // Removes from the end, so the oldest entries go first once the count exceeds
                // LastURLLimit.
                while (LastURLs.Count > LastURLLimit)
                {
                    LastURLs.RemoveAt(LastURLs.Count - 1);
                }
            }
        }

        void Media_MediaClosed(object? sender, EventArgs e)
        {
            // Runs on the UI thread, hiding the info panel and replacing the program and audio
            // lists with empty ones.
            UI(() =>
            {
                InfoVisibility = Visibility.Hidden;
                Programs = new List<ProgramInfo>(0);
                AudioStreams = new List<StreamInfo>(0);
            });
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void InitMedia(MediaElement media)
        {
            // Both open and change events refresh stream info from the event's MediaInfo, so the
            // lists also follow ChangeMedia calls from the switch commands.
            media.MediaChanged += (s, e) =>
            {
                UpdateMediaInfo(e.Info);
            };
            media.MediaOpened += (s, e) =>
            {
                UpdateMediaInfo(e.Info);
            };
            media.MediaClosed += Media_MediaClosed;
            // This watcher reruns whenever IsOpening or IsOpen changes.
            media.WhenChanged(() =>
            {
                if (media.IsOpen || media.IsOpening)
                {
                    LogoVisibility = Visibility.Hidden;
                }
                else
                {
                    LogoVisibility = Visibility.Visible;
                }
            }, nameof(MediaElement.IsOpening), nameof(MediaElement.IsOpen));

            // The progress indicator follows IsOpening alone, showing only while media is being
            // opened.
            media.WhenChanged(() =>
            {
                if (media.IsOpening)
                {
                    ProgressVisibility = Visibility.Visible;
                }
                else
                {
                    ProgressVisibility = Visibility.Hidden;
                }
            }, nameof(MediaElement.IsOpening));
        }
    }
}
