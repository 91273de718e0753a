/*
 * Code-behind for the main player window. A static constructor starts a one-second dispatcher
 * timer that adds the summed video and audio bitrate of the shared MediaManager to a chart used by
 * every window. Each instance wires error and log handlers to the media elements, follows
 * MediaManager's selection changes to move its double-click handler, and routes menu clicks by
 * their Tag string to dialogs and to language, theme and window-size actions. Theme and language
 * choices are saved through ConfigurationService, and App calls AttachUpdates after load to
 * connect the update badge and prompt dialog.
 */
using SolmeRel.Controls;
using SolmeRel.Modules;
using SolmeRel.Services;
using SolmeRel.Styles;
using SolmeRel.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Unosquare.FFME;
using Unosquare.FFME.Common;
using Wpf.Ui.Appearance;
using Wpf.Ui.Common;
using MediaElement = Unosquare.FFME.MediaElement;

namespace SolmeRel
{
    ///<summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : ThemedWindow
    {
        public const double ChartPointsPerSecond = 1d;
        #region Chart key consts

        private const string ChartKey_GeneralBitrate = "GeneralBitrate";
        /// <summary>
        /// Exposes the chart key so other code can fetch the same chart from BitrateChart.
        /// </summary>
        public static string GeneralBitrateKey => ChartKey_GeneralBitrate;
        #endregion
        /// <summary>
        /// Set by AttachUpdates and null until then, which is why the Update case uses a
        /// null-conditional call.
        /// </summary>
        private UpdateViewModel updates;
        /// <summary>
        /// Holds the open prompt dialog and is cleared when it closes, so only one prompt window
        /// exists at a time.
        /// </summary>
        UpdateDialog updateDialog;

        /// <summary>
        /// Opens the application-wide update prompt for a newly found version
        /// </summary>
        internal void AttachUpdates(UpdateViewModel viewModel)
        {
            updates = viewModel;
            Item_Update.DataContext = viewModel;
            // Each PromptRequested either brings the open dialog forward or creates a new modeless
            // one owned by this window.
            viewModel.PromptRequested += (_, _) =>
            {
                if (updateDialog is { IsLoaded: true })
                {
                    updateDialog.Activate(); // already propositioned to the user, don't stack another window over it
                    return;
                }

                updateDialog = new UpdateDialog(viewModel) { Owner = this };
                // Clearing the field on close lets the next prompt create a fresh dialog.
                updateDialog.Closed += (_, _) => updateDialog = null;
                updateDialog.Show(); // modeless: the player can be used while deciding
            };
        }

        /// <summary>
        /// Builds a new context menu on each call with one checkable item per language, the current
        /// one checked, and opens it below the anchor.
        /// </summary>
        private void ShowLanguageMenu(MenuItem anchor)
        {
            var menu = new ContextMenu
            {
                PlacementTarget = anchor,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom
            };

            foreach (var (code, name) in LanguageService.Languages)
            {
                var item = new MenuItem
                {
                    Header = name,
                    IsCheckable = true,
                    IsChecked = LanguageService.Instance.CurrentLanguage == code
                };

                item.Click += (_, _) =>
                {
                    LanguageService.Instance.CurrentLanguage = code;
                    // Saves the value read back from the service after the assignment, not the
                    // clicked code directly.
                    ConfigurationService.Instance.SetLanguage(LanguageService.Instance.CurrentLanguage);
                };

                menu.Items.Add(item);
            }

            menu.IsOpen = true;
        }
        #region Static Members

        /// <summary>
        /// Static, so one timer and one chart serve every MainWindow instance and run for the life
        /// of the process.
        /// </summary>
        static readonly DispatcherTimer bitrateTimer;
        static readonly ChartData bitrateChart;

        static MainWindow()
        {
            // Needs Application.Current, so this type must first be touched after App exists.
            bitrateTimer = new DispatcherTimer(DispatcherPriority.Normal, Application.Current.Dispatcher);
            bitrateChart = Modules.BitrateChart.GetChart(ChartKey_GeneralBitrate);

            bitrateTimer.Interval = TimeSpan.FromSeconds(1);
            bitrateTimer.Tick += AddBitrateData;
            bitrateTimer.Start();
        }

        /// <summary>
        /// Adds one point per tick; for example a video rate of 800000 plus an audio rate of 128000
        /// adds 928000.
        /// </summary>
        static void AddBitrateData(object sender, EventArgs args) =>
            bitrateChart.Add(MediaManager.Instance.VideoBitRate + MediaManager.Instance.AudioBitRate);

        #endregion


        #region Private Declarations
        /// <summary>
        /// The current size choice, advanced by the Size menu and reapplied whenever the window
        /// leaves the maximized state.
        /// </summary>
        private WindowSize layout = WindowSizes.Default;
        public MainWindow()
        {
            InitializeComponent();
            InitializeMediaEvents();
            // Registers this window's snackbar with the shared service that OnMediaFailed uses.
            SnackbarService.Instance.SetSnackbarControl(RootSnackbar);
        }
        #endregion
        #region Initialization Of Properties

        void InitializeMediaEvents() // run only once
        {
            void AttachErrorHandlers(MediaElement media)
            {
                media.AudioDeviceStopped += OnAudioDeviceStopped;
                media.MediaFailed += OnMediaFailed;
                media.MessageLogged += OnMediaMessageLogged;
            }

            // A static event, so it gains one subscription for each window created.
            MediaElement.FFmpegMessageLogged += OnMediaFFmpegMessageLogged;

            // Attach the error handlers to this player instance
           
            foreach (var media in MediaManager.AllMedia)
            {
                
                    // Error handlers go only on the media present now; elements selected later get
                    // just the double-click handler through the changing event.
                    AttachErrorHandlers(media);
            }

            // Attach events other media instances 
            MediaManager.OnMediaElementChanging += MediaManager_OnMediaElementChanging;

            // Only the selected element toggles maximize on double-click.
            if (MediaManager.SelectedMedia != null)
                AttachMediaEvents(MediaManager.SelectedMedia);
        }
        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            // Every state other than maximized, minimized included, reapplies the stored layout.
            if (WindowState != WindowState.Maximized) WindowSizes.ApplyLayout(this, layout);

        }
        #endregion
        #region Event Handling
       
        void MediaManager_OnMediaElementChanging(MediaManager manager, MediaManager.MediaElementChangedEventArgs args)
        {
            // The double-click handler moves from the old element to the new one, so it stays on
            // just the selected element.
            if (args.OldElement != null)
                DetachMediaEvents(args.OldElement);

            if (args.NewElement != null)
                AttachMediaEvents(args.NewElement);

            // Also adds a chart point at the moment of switching, using DecodingBitRate rather
            // than the video-plus-audio sum the timer adds.
            bitrateChart.Add(MediaManager.Instance.DecodingBitRate);
        }

        private void AttachMediaEvents(MediaElement media)
        {
            media.MouseDoubleClick += Media_MouseDoubleClick;
        }

        private void DetachMediaEvents(MediaElement media)
        {
            media.MouseDoubleClick -= Media_MouseDoubleClick;
        }

        /// <summary>
        /// Each media element is closed on its own pool task, all in parallel.
        /// </summary>
        private async void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // close all media versions
             await Task.WhenAll(MediaManager.AllMedia.Select(media =>
                Task.Run(async () => await media.Close())));
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Uses Source rather than sender to find the clicked item; items without a string Tag
            // match no case.
            if (e.Source is not MenuItem item) return;

            switch (item.Tag as string)
            {
                case "About":
                    // The About dialog binds to the update view model, which is null if
                    // AttachUpdates has not run.
                    new AboutDialog { Owner = this, DataContext = updates }.ShowDialog();
                    break;

                case "Update":
                    updates?.BadgeClickCommand.Execute(null);
                    break;

                case "Feedback":
                    new FeedbackDialog { Owner = this }.ShowDialog();
                    break;

                case "Language":
                    ShowLanguageMenu(item);
                    break;

                case "Theme":
                    // Toggles between the two themes and sends any other value to Light; the saved
                    // name, such as "Dark", is what App compares on startup.
                    ThemeService.Instance.SetTheme(ThemeService.Instance.GetTheme() switch
                    {
                        ThemeType.Dark => ThemeType.Light,
                        ThemeType.Light => ThemeType.Dark,
                        _ => ThemeType.Light
                    });

                    ConfigurationService.Instance.SetTheme(ThemeService.Instance.GetTheme().ToString());
                    break;

                case "Size":
                    // While maximized, Size reapplies the current layout without advancing it;
                    // otherwise it moves to the next layout and applies that. The field keeps
                    // whatever ApplyLayout returns.
                    if (WindowState == WindowState.Maximized)
                    {
                        layout = WindowSizes.ApplyLayout(this, layout);
                        break;
                    }

                    layout = WindowSizes.NextLayout(layout);
                    layout = WindowSizes.ApplyLayout(this, layout);
                    break;
            }
        }
        private void Media_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Normal and Maximized swap; Minimized and any other state go to Normal.
            WindowState = WindowState switch
            {
                WindowState.Normal => WindowState.Maximized,
                WindowState.Minimized => WindowState.Normal,
                WindowState.Maximized => WindowState.Normal,
                _ => WindowState.Normal
            };
        }
      
        private void OnMediaFailed(object sender, MediaFailedEventArgs e)
        {
            // Shows the exception message with an empty title in the danger style.
            SnackbarService.Instance.Show(e.ErrorException.Message,
                string.Empty, SymbolRegular.ErrorCircle24, ControlAppearance.Danger);
        }

        private async void OnAudioDeviceStopped(object sender, EventArgs e)
        {
            // When the audio device stops, every media element runs ChangeMedia in parallel on
            // pool tasks.
            await Task.WhenAll(MediaManager.AllMedia.Select(media =>
               Task.Run(async () => await media.ChangeMedia())));
        }

        private void OnMediaFFmpegMessageLogged(object sender, MediaLogMessageEventArgs e)
        {
            // Only error and warning messages get past this check.
            if (e.MessageType != MediaLogMessageType.Error && e.MessageType != MediaLogMessageType.Warning) return;

            if (!string.IsNullOrWhiteSpace(e.Message) &&
                e.Message.ContainsOrdinal("Using non-standard frame rate"))
            {
                return;
            }
        }

        private void OnMediaMessageLogged(object sender, MediaLogMessageEventArgs e)
        {
        }
        #endregion
        private void TitleBar_HelpClicked(object sender, RoutedEventArgs e)
        {
            // Modal and owned by this window.
            new HelpDialog { Owner = this }.ShowDialog();
        }

    }
}
