/*
 * Drives the update badge, status texts and update prompt from the state of an AppUpdateService. A
 * check is started either by the service or by CheckNow, which marks it as manual. The service's
 * Checked event is queued on the UI dispatcher into ApplyCheck, which takes that mark, copies
 * offer details and decides whether to raise PromptRequested. RefreshTexts rebuilds the headline,
 * size, badge and tooltip from the offer, the checking state and a short-lived flash message; it
 * reruns after each state change and on a language change. Installing now and installing on exit
 * both go through DownloadAsync, which holds IsBusy while it runs.
 */
using System.Windows;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LiveTv.Updates;
using SolmeRel.Services;

namespace SolmeRel.ViewModels;

public sealed partial class UpdateViewModel : ObservableObject
{
    private readonly AppUpdateService _updates;
    /// <summary>
    /// Set by CheckNow and cleared by the next ApplyCheck, so only the result that follows a
    /// user-started check is treated as manual.
    /// </summary>
    private bool _manualCheck;
    /// <summary>
    /// Temporary badge text shown after a manual check that found no offer; the flash timer's tick
    /// clears it.
    /// </summary>
    private string? _flash;
    /// <summary>
    /// Created on the first Flash and reused afterwards, so repeated flashes restart one timer
    /// instead of adding more Tick handlers.
    /// </summary>
    private DispatcherTimer? _flashTimer;

    [ObservableProperty] private string headline = "";
    [ObservableProperty] private string notes = "";
    [ObservableProperty] private string sizeText = "";
    [ObservableProperty] private string statusText = "";
    [ObservableProperty] private bool isAvailable;
    [ObservableProperty] private bool isImportant;
    [ObservableProperty] private bool canSkip;
    [ObservableProperty] private bool isInstallOnExitScheduled;
    [ObservableProperty] private bool isChecking;
    [ObservableProperty] private string badgeText = "";
    [ObservableProperty] private string badgeToolTip = "";
    [ObservableProperty] private string checkStatusText = "";

    /// <summary>Заблокировано во время загрузки обновления.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsIdle))]
    private bool isBusy;
    [ObservableProperty] private int downloadPercent;
    [ObservableProperty] private bool isDownloading;

    public UpdateViewModel(AppUpdateService updates)
    {
        _updates = updates;
        // The Checked event may arrive off the UI thread, so ApplyCheck is queued on the
        // dispatcher; with no current Application the result is dropped.
        _updates.Checked += (_, _) => Application.Current?.Dispatcher.BeginInvoke(ApplyCheck);
        // The URL properties are computed from the current language, so each one must be raised
        // again here for bindings to pick up the new links.
        LanguageService.Instance.LanguageChanged += _ =>
        {
            RefreshTexts();
            OnPropertyChanged(nameof(ProductUrl));
            OnPropertyChanged(nameof(TermsUrl));
            OnPropertyChanged(nameof(PrivacyUrl));
            OnPropertyChanged(nameof(ThirdPartyUrl));
        };
        RefreshTexts();
    }

    public string ProductUrl => AppInfo.SiteUrl("mpegts-player/");
    public string TermsUrl => AppInfo.SiteUrl("terms/");
    public string PrivacyUrl => AppInfo.SiteUrl("privacy/");
    public string ThirdPartyUrl => AppInfo.SiteUrl("terms/third-party/");

    /// <summary>
    /// Prefers the version reported by the update service and falls back to the assembly version
    /// when the service reports none.
    /// </summary>
    public string CurrentVersion => _updates.InstalledVersion?.ToString() ?? AppInfo.Version;
    public bool IsIdle => !IsBusy;

    /// <summary>Поднимается, когда окно обновления нужно показать пользователю.</summary>
    public event EventHandler? PromptRequested;

    /// <summary>Отправка анонимной статистики.</summary>
    public bool SendAnonymousStatistics
    {
        get => ConfigurationService.Instance.Configuration.SendAnonymousStatistics;
        set
        {
            // An unchanged value neither saves the configuration nor raises a notification.
            if (ConfigurationService.Instance.Configuration.SendAnonymousStatistics == value) return;
            ConfigurationService.Instance.Configuration.SendAnonymousStatistics = value;
            ConfigurationService.Instance.Save();
            OnPropertyChanged(nameof(SendAnonymousStatistics));
        }
    }

    /// <summary>
    /// Returns the localized string, or the fallback when the lookup is empty or ends in " not
    /// found", which is treated as a missing resource.
    /// </summary>
    private static string L(string key, string fallback)
    {
        var value = Inputs.LocalizationResourceManager.Current.GetValue(key);
        return !string.IsNullOrEmpty(value) && !value.EndsWith(" not found", StringComparison.Ordinal)
            ? value : fallback;
    }

    private void ApplyCheck()
    {
        // Read and reset before anything else, so the manual mark applies to exactly one check
        // result.
        var manual = _manualCheck;
        _manualCheck = false;
        IsChecking = false;
        var offer = _updates.Offer;
        IsAvailable = offer is not null;
        // Ручная проверка без обновления должна быть заметна: иконка меняется,
        // а статус проверки говорит о связи или её отсутствии.
        if (manual && offer is null)
            Flash(_updates.LastCheckFailure is not null || !_updates.IsInstalled
                ? "✕ " + L("UpdateBadgeNoConnection", "no connection")
                : "✓ " + L("UpdateBadgeUpToDate", "up to date"));
        if (offer is not null)
        {
            Notes = offer.Notes ?? "";
            IsImportant = offer.IsImportant;
            // Important offers cannot be skipped, and Skip refuses them as well through
            // IsImportant.
            CanSkip = !offer.IsImportant;
        }
        RefreshTexts();
        // A manual check opens the window whenever an offer exists; an automatic check opens it
        // only when the service asks for a prompt and no install on exit is scheduled yet.
        if (offer is not null && (manual || (_updates.ShouldPrompt && !IsInstallOnExitScheduled)))
            ShowWindow();
    }

    private void RefreshTexts()
    {
        var offer = _updates.Offer;
        // Badge precedence is the offer first, then the checking spinner, then a flash message,
        // then the version, marked with "!" when checks keep failing.
        if (offer is not null)
        {
            Headline = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                L("UpdateAvailable", "Version {0} is available"), offer.Version);
            // Bytes become MB by dividing by 1048576 and are formatted with 0.#; for example
            // 15,990,000 bytes gives about 15.249 and shows as "15.2". A size of zero or less
            // leaves the text empty.
            SizeText = offer.SizeBytes > 0
                ? string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    L("UpdateSize", "Download: {0:0.#} MB"), offer.SizeBytes / 1048576.0)
                : "";
            BadgeText = IsInstallOnExitScheduled
                ? string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    L("UpdateMenuOnExit", "⬆ {0} on close"), offer.Version)
                : "⬆ " + offer.Version;
        }
        else if (IsChecking)
            BadgeText = "⟳ …";
        else if (_flash is not null)
            BadgeText = _flash;
        else
            BadgeText = _updates.IsChecksFailing ? "! " + CurrentVersion : "⟳ " + CurrentVersion;

        string clickHint;
        // Status precedence is checking, not installed, offer, last failure, long-running
        // failures, then last success time; the offer case reuses Headline, which was set earlier
        // in this call.
        if (IsChecking)
            CheckStatusText = L("UpdateChecking", "Checking for updates…");
        else if (!_updates.IsInstalled)
            CheckStatusText = L("UpdateDevBuild",
                "This copy was not installed from lantanix.example: it does not update.");
        else if (offer is not null)
            CheckStatusText = Headline;
        else if (_updates.LastCheckFailure is not null)
            CheckStatusText = FailedText();
        else if (_updates.IsChecksFailing)
            CheckStatusText = L("UpdateChecksFailing",
                "No connection to the update server for over a week.");
        else if (_updates.LastSuccessfulCheckUtc is { } lastCheck)
            CheckStatusText = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                L("UpdateUpToDate", "You have the latest version · checked {0:g}"), lastCheck.ToLocalTime());
        else
            CheckStatusText = "";
        clickHint = offer is not null
            ? L("UpdateBadgeClickOpen", "Click to see what is new.")
            : L("UpdateBadgeClickCheck", "Click to check for updates.");
        // The tooltip is the version line, then the status line only when it is not empty, then
        // the click hint.
        BadgeToolTip = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                L("UpdateBadgeVersion", "LantaNix MPEG-TS Player {0}"), CurrentVersion)
            + (CheckStatusText.Length > 0 ? Environment.NewLine + CheckStatusText : "")
            + Environment.NewLine + clickHint;
    }

    private void Flash(string text)
    {
        _flash = text;
        if (_flashTimer is null)
        {
            _flashTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(4) };
            // The tick stops the timer before clearing the flash, so the message shows once, four
            // seconds after the latest Flash call.
            _flashTimer.Tick += (_, _) => { _flashTimer!.Stop(); _flash = null; RefreshTexts(); };
        }
        // Stopping before starting restarts the four-second interval when Flash is called while
        // the timer is already running.
        _flashTimer.Stop();
        _flashTimer.Start();
    }

    [RelayCommand]
    private async Task BadgeClick()
    {
        // With an offer the click opens the prompt; otherwise it starts a manual check.
        if (IsAvailable) ShowWindow();
        else await CheckNow();
    }

    private string FailedText()
    {
        var text = string.Format(System.Globalization.CultureInfo.CurrentCulture,
            L("UpdateCheckFailed", "Could not check for updates: {0}"), _updates.LastCheckFailure);
        if (_updates.LastSuccessfulCheckUtc is { } lastCheck)
            text += Environment.NewLine + string.Format(System.Globalization.CultureInfo.CurrentCulture,
                L("UpdateLastSuccessfulCheck", "Last successful check: {0:g}"), lastCheck.ToLocalTime());
        return text;
    }

    [RelayCommand]
    private async Task CheckNow()
    {
        // Prevents overlapping checks; IsChecking is cleared only in ApplyCheck once the service
        // reports back.
        if (IsChecking) return;
        _manualCheck = true;
        IsChecking = true;
        // Shows the spinner badge and the checking text before the check is awaited.
        RefreshTexts();
        await _updates.CheckAsync();
    }

    [RelayCommand]
    private void ShowWindow()
    {
        if (!IsAvailable) return;
        _updates.ReportPromptShown();
        PromptRequested?.Invoke(this, EventArgs.Empty);
    }

    [RelayCommand]
    private async Task UpdateNow()
    {
        // The update is applied only after a successful download; a failed download has already
        // put its message in StatusText.
        if (!await DownloadAsync()) return;
        try
        {
            _updates.ApplyAndRestart();
            // Shutdown runs only if ApplyAndRestart returns without throwing; an exception keeps
            // the player running and shows a failure message instead.
            System.Windows.Application.Current.Shutdown();
        }
        catch (Exception ex)
        {
            AppLog.Error("Update", "Applying the update failed", ex);
            StatusText = L("UpdateFailed", "The update could not be started. Try again later.");
        }
    }

    [RelayCommand]
    private async Task InstallOnExit()
    {
        if (!await DownloadAsync()) return;
        _updates.ScheduleInstallOnExit();
        // The flag is read back from the service rather than assumed, and RefreshTexts then
        // switches the badge to the on-close wording.
        IsInstallOnExitScheduled = _updates.InstallOnExitScheduled;
        StatusText = L("UpdateScheduledOnExit", "The update will be installed when you close the player.");
        RefreshTexts();
    }

    private async Task<bool> DownloadAsync()
    {
        // IsBusy turns IsIdle off, which keeps the update actions locked until the finally block.
        IsBusy = true;
        IsDownloading = true;
        DownloadPercent = 0;
        StatusText = L("UpdateDownloading", "Downloading the update…");
        try
        {
            // Progress values are posted to the dispatcher with BeginInvoke, so the UI thread
            // applies the percent and status text asynchronously.
            var ok = await _updates.DownloadAsync(p => Application.Current?.Dispatcher.BeginInvoke(() =>
            {
                DownloadPercent = p;
                StatusText = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    L("UpdateDownloadingPercent", "Downloading the update… {0}%"), p);
            }));
            if (!ok)
                StatusText = L("UpdateDownloadFailed", "The update could not be downloaded. Check the connection and try again.");
            return ok;
        }
        finally
        {
            // Reset in finally, so an exception from the service still unlocks the UI while the
            // exception itself propagates to the calling command.
            IsBusy = false;
            IsDownloading = false;
        }
    }

    [RelayCommand]
    private void RemindLater() => _updates.RemindLater();

    [RelayCommand]
    private void Skip()
    {
        // Important versions are never skipped, which matches CanSkip being false for them.
        if (IsImportant) return;
        _updates.SkipVersion();
        RefreshTexts();
    }
}
