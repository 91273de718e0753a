/*
 * Sets up the WPF application. The constructor hooks both global exception handlers, points FFME
 * at a bundled FFmpeg folder, subscribes to theme changes and initializes localization before any
 * window exists. OnStartup creates and shows the main window, and only when that window has loaded
 * does it read the saved configuration, apply the theme and language, notify the root view model
 * and start the update service. FFmpeg loads on a background task at the same time; a failure is
 * reported on the UI thread and the app shuts down. Theme changes swap the merged styles
 * dictionary through UpdateDictionary, and OnExit runs any scheduled update before disposing the
 * update service.
 */
using SolmeRel.Controls;
using SolmeRel.Inputs;
using SolmeRel.Services;
using SolmeRel.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Unosquare.FFME;
using Unosquare.FFME.Common;
using Wpf.Ui.Appearance;
using ThemeType = Wpf.Ui.Appearance.ThemeType;

namespace SolmeRel
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        public App()
        {
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // Set in the constructor so the folder is known before OnStartup starts
            // LoadFFmpegAsync; the failure message below also shows this path.
            Library.FFmpegDirectory = AppDomain.CurrentDomain.BaseDirectory + @"ffmpeg\x64";
            Library.FFmpegLoadModeFlags = FFmpeg.AutoGen.FFmpegLoadMode.FullFeatures;

            Library.EnableWpfMultiThreadedVideo = false;

            // Subscribed before any SetTheme call, so both the startup theme in the Loaded handler
            // and the menu toggle reach Theme_Changed.
            Theme.Changed += Theme_Changed;
            // Initialized before any window exists, so lookups such as the "FFmpegMissing" text
            // below resolve against the app's resources.
            LocalizationResourceManager.Current.Init(SolmeRel.Properties.Resources.ResourceManager);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = e.ExceptionObject as Exception;
            AppLog.Error("App", "Unhandled exception", ex);
            // ExceptionObject need not be an Exception; then ex is null and the box has no message
            // text. This handler has no Handled flag, so it only logs and reports.
            MessageBox.Show(ex?.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            AppLog.Error("App", "Unhandled exception on the UI thread", e.Exception);
            MessageBox.Show(e.Exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            // Marking the exception handled keeps the dispatcher running, so a UI-thread exception
            // is logged and shown but does not end the application.
            e.Handled = true;
        }
        /// <summary>
        /// Looked up on every access; yields null if the "ViewModel" resource is missing or has
        /// another type.
        /// </summary>
        public static RootViewModel ViewModel =>
            Current.Resources["ViewModel"] as RootViewModel;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var window = new MainWindow();
            Current.MainWindow = window;

            // Apply persisted theme and language once resources are initialized and the window is loaded
            window.Loaded += (snd,eva) =>
            {
                // Configuration is loaded here, inside Loaded, so GetTheme and GetLanguage below
                // read the persisted values.
                ConfigurationService.Instance.Load();

                var theme = ConfigurationService.Instance.GetTheme();
                // The comparison is exact and case-sensitive, so a stored "dark" falls to the
                // Light branch.
                if (theme == "Dark") ThemeService.Instance.SetTheme(ThemeType.Dark);
                else ThemeService.Instance.SetTheme(ThemeType.Light); // Default to Light theme if not set or invalid

                var desiredLanguage = ConfigurationService.Instance.GetLanguage();

                // A saved language that is not in the table is ignored, leaving the current
                // language as it is.
                if (LanguageService.Languages.ContainsKey(desiredLanguage))
                {
                    LanguageService.Instance.CurrentLanguage = desiredLanguage;
                }

                ViewModel.OnApplicationLoaded();
                // The window subscribes to the update view model's prompt event before the service
                // is started.
                window.AttachUpdates(new UpdateViewModel(AppUpdateService.Instance));
                AppUpdateService.Instance.Start();
            };

            // Show comes after the Loaded handler is registered, so that handler runs when the
            // window first loads.
            window.Show();

            // Load FFmpeg once and in the background

            Task.Run(async () =>
            {
                // Runs on a pool thread, so the window appears without waiting for FFmpeg.
                try
                {
                    await Library.LoadFFmpegAsync();
                }
                catch (Exception ex)
                {
                    // Current can be null once the app is shutting down; then the failure is
                    // neither logged nor shown.
                    var dispatcher = Current?.Dispatcher;
                    if (dispatcher != null)
                    {
                        await dispatcher.BeginInvoke(new Action(() =>
                        {
                            AppLog.Error("FFmpeg", "Loading the FFmpeg libraries failed", ex);

                            // The "FFmpegMissing" text receives the FFmpeg folder as {0} and the
                            // exception type plus message as {1}, for example
                            // "FileNotFoundException: ...".
                            MessageBox.Show(MainWindow,
                                string.Format(LocalizationResourceManager.Current.GetValue("FFmpegMissing"), Library.FFmpegDirectory, ex.GetType().Name + ": " + ex.Message),
                                "FFmpeg", MessageBoxButton.OK, MessageBoxImage.Error);
                            // The box is modal, so shutdown starts only after the user dismisses
                            // it.
                            Current?.Shutdown();
                        }));
                    }
                }
            });
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // A failure here is logged so that Dispose and base.OnExit still run.
            try { AppUpdateService.Instance.ApplyScheduledOnExit(); }
            catch (Exception ex) { AppLog.Error("Update", "The update scheduled for exit could not be started", ex); }

            AppUpdateService.Instance.Dispose();
            base.OnExit(e);
        }

        internal void Theme_Changed(ThemeType currentTheme, Color systemAccent)
        {
            // Every theme other than Dark maps to Light, so the URI ends in either
            // Styles/Light.xaml or Styles/Dark.xaml.
            string theme = "Light"; // <- change this to different themes from the folder
            if (currentTheme == ThemeType.Dark) { theme = "Dark"; }
            // The result is ignored; if no matching dictionary is found, the current styles stay
            // in place.
            UpdateDictionary(
                "styles",
                new Uri($"pack://application:,,,/SolmeRel;component/Styles/{theme}.xaml", UriKind.Absolute));
        }
        /// <summary>
        /// Replaces merged resource dictionaries with a new resource dictionary
        /// </summary>
        /// <param name="resourceLookup">Name of dictionary to find (remember to use lower invariant)</param>
        /// <param name="newResourceUri">New resource dictionary uri to insert in it's place</param>
        internal static bool UpdateDictionary(string resourceLookup, Uri newResourceUri)
        {
            // Compared against lowercased sources, so this must stay lowercase.
            string assemblyReference = "solmerel";

            System.Collections.ObjectModel.Collection<ResourceDictionary> dictionaries = Current.Resources.MergedDictionaries;

            // Nothing changes and false is returned when no dictionaries are merged or no new URI
            // is given.
            if (dictionaries.Count == 0) return false;
            if (newResourceUri == null) return false;

            // Lowercased and trimmed so it can match the lowercased source strings below.
            resourceLookup = resourceLookup.ToLower().Trim();

            for (int i = 0; i < dictionaries.Count; i++)
            {
                if (dictionaries[i]?.Source != null)
                {
                    string dictionaryName = dictionaries[i].Source.ToString().ToLower().Trim();

                    // Only the first dictionary whose source contains both the assembly name and
                    // the lookup name is replaced, at the top level or one nested level down. For
                    // example "styles" matches ".../solmerel;component/styles/light.xaml".
                    if (dictionaryName.Contains(assemblyReference) && dictionaryName.Contains(resourceLookup))
                    {
                        // Replaced at the same index, which keeps the order of merged dictionaries
                        // and so their resource precedence.
                        dictionaries[i] = new ResourceDictionary { Source = newResourceUri };
                        return true;
                    }
                }

                // Nested dictionaries are searched even when the outer one has no source, but only
                // one level deep.
                for (int k = 0; k < dictionaries[i].MergedDictionaries.Count; k++)
                {
                    if (dictionaries[i].MergedDictionaries[k]?.Source == null) continue;

                    string dictionaryName = dictionaries[i].MergedDictionaries[k].Source.ToString().ToLower().Trim();

                    if (dictionaryName.Contains(assemblyReference) && dictionaryName.Contains(resourceLookup))
                    {
                        dictionaries[i].MergedDictionaries[k] = new ResourceDictionary { Source = newResourceUri };
                        return true;
                    }
                }
            }
            // No dictionary at either level matched.
            return false;
        }

    }
}
