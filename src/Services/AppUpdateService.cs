/*
 * Keeps one shared updater for the installed player, which is checked, downloaded and applied
 * through Velopack. The constructor reads the installed version and builds an update client over a
 * persisted state store; in installed builds it also sets up telemetry and starts removing any old
 * Inno Setup install in the background. Start schedules repeated checks, and each check replaces
 * Offer and raises Checked. Offer must be set by CheckAsync before the prompt, skip, download and
 * apply methods do anything. Both apply paths write PendingInstall to the state store before
 * Velopack takes over, so the next launch can report on that install.
 */
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;

using LiveTv.Updates;

using Velopack;
using Velopack.Locators;

namespace SolmeRel.Services;

/// <summary>Auto-updates the player from the update server (Velopack).</summary>
public sealed class AppUpdateService : IDisposable
{
    /// <summary>
    /// Product and Channel name the feed and label every telemetry event, so changing either one
    /// points the player at a different release stream.
    /// </summary>
    public const string Product = "mpegts-player";
    public const string Channel = "win-x64";
    private static AppUpdateService? _instance;

    private readonly UpdateClient _client;
    private readonly UpdateStateStore _state;
    private readonly TelemetryClient? _telemetry;
    private PeriodicCheck? _periodic;
    private string? _reportedAvailable;

    /// <summary>
    /// Created on first access and never set to null again. Dispose does not reset this field.
    /// </summary>
    public static AppUpdateService Instance => _instance ??= new();

    /// <summary>
    /// Runs once, from the first Instance access, and creates the data folder before reading or
    /// creating anything in it.
    /// </summary>
    private AppUpdateService()
    {
        var dataDirectory = AppPaths.DataFolder;
        Directory.CreateDirectory(dataDirectory);
        var installId = InstallIdentity.LoadOrCreate(Path.Combine(dataDirectory, "install-id"));
        _state = new UpdateStateStore(Path.Combine(dataDirectory, "update-state.json"));

        // This is null when the Velopack locator fails, and that null is what marks a developer
        // build everywhere else in the class.
        InstalledVersion = ReadInstalledVersion();
        var overrideUrl = Environment.GetEnvironmentVariable("LANTANIX_PLAYER_UPDATE_URL");

        // An environment variable, when set and non-empty, replaces the production feed URL. The
        // Log callback stores the innermost exception message in LastCheckFailure, or the message
        // when there is no exception.
        _client = new UpdateClient(new UpdateClientOptions
        {
            BaseUrl = !string.IsNullOrEmpty(overrideUrl) ? overrideUrl : LiveTvReleaseKeys.FeedUrl(Product, Channel),
            Product = Product,
            Channel = Channel,
            Keys = LiveTvReleaseKeys.Production,
            InstallId = installId,
            State = _state,
            CurrentVersion = InstalledVersion,
            Locale = () => LanguageService.Instance.CurrentLanguage ?? "uk",
            Log = (message, error) => { LastCheckFailure = Reason(error) ?? message; AppLog.Warning("Update", message, error); }
        });

        // In a developer build _telemetry stays null, so every later `_telemetry?` call does
        // nothing and Start returns at once.
        if (InstalledVersion is null)
        {
            return; // a developer build isn't installed: nothing to update or measure
        }

        _telemetry = new TelemetryClient(new TelemetryOptions
        {
            Endpoint = new Uri("https://updates.example/v1/events"),
            Product = Product,
            Channel = Channel,
            Version = InstalledVersion.ToString(),
            InstallId = installId,
            License = () => "free",
            Locale = () => LanguageService.Instance.CurrentLanguage ?? "uk",
            Enabled = () => ConfigurationService.Instance.Configuration.SendAnonymousStatistics,
            QueuePath = Path.Combine(dataDirectory, "update-telemetry.json")
        });
        // Hands telemetry the state store, which holds the PendingInstall version written by the
        // apply methods, together with the version now running.
        _telemetry.TrackPendingInstall(_state, InstalledVersion.ToString(), "version_unchanged");

        var version = InstalledVersion.ToString();
        // Take over the update channel from the pre-Velopack Inno Setup players,
        // on every launch until the uninstall succeeds or is declined.
        _ = InnoMigration.RunAsync().ContinueWith(t =>
        {
            if (t.Result is not null) // "ok" | "declined" | "failed"; null = nothing found / already done
            {
                // "ok" is sent with no detail, and "declined" or "failed" is sent as the detail. A
                // null result sends nothing.
                _telemetry.Track("migrated_from_inno", version, t.Result == "ok" ? null : t.Result);
            }
        }, TaskScheduler.Default);
    }

    /// <summary>The installed version; <c>null</c> in a developer build.</summary>
    public SemanticVersion? InstalledVersion { get; }

    public bool IsInstalled => InstalledVersion is not null;

    public UpdateOffer? Offer { get; private set; }
    public bool InstallOnExitScheduled { get; private set; }
    public string? LastCheckFailure { get; private set; }

    public event EventHandler? Checked;

    /// <summary>Whether the version notification should go out now.</summary>
    public bool ShouldPrompt => Offer is not null && PromptRules.ShouldPrompt(Offer, _client.State, DateTimeOffset.UtcNow);

    public bool IsOfferSkipped => Offer is not null && _client.State.SkippedVersion == Offer.Version.ToString();
    public DateTimeOffset? LastSuccessfulCheckUtc => _client.State.LastSuccessfulCheckUtc;
    /// <summary>
    /// True once checks have been failing for at least seven days, as judged by the client.
    /// </summary>
    public bool IsChecksFailing => _client.IsChecksFailingFor(TimeSpan.FromDays(7));
    public bool IsChecking { get; private set; }

    public void Start()
    {
        // Calling Start again does nothing, so at most one periodic check runs.
        if (_periodic is not null || !IsInstalled)
        {
            return;
        }

        _periodic = new PeriodicCheck(async ct =>
        {
            // The heartbeat and flush run after every check, whether the check succeeded or
            // failed, because CheckAsync does not rethrow those failures.
            await CheckAsync(ct).ConfigureAwait(false);
            if (_telemetry is not null)
            {
                _telemetry.TrackHeartbeatIfDue(_state);
                await _telemetry.FlushAsync(ct).ConfigureAwait(false);
            }
        });
        _periodic.Start();
    }

    public async Task CheckAsync(CancellationToken ct = default)
    {
        IsChecking = true;
        // Cleared first so that a failure left by an earlier run doesn't show while this one is in
        // progress.
        LastCheckFailure = null;
        try
        {
            if (IsInstalled)
            {
                // If this throws, Offer keeps its earlier value. A cancellation leaves CheckAsync
                // after the finally block, so Checked is not raised.
                Offer = await _client.CheckAsync(ct).ConfigureAwait(false);
            }
            else
            {
                LastCheckFailure = "not installed (developer build)";
            }
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            LastCheckFailure = Reason(ex);
            AppLog.Warning("Update", "Update check failed", ex);
        }
        finally
        {
            IsChecking = false;
        }

        // Reports each offered version once per process. If three checks in a row return 1.2.0,
        // one event is sent; a later 1.3.0 sends another.
        if (Offer is not null && _reportedAvailable != Offer.Version.ToString())
        {
            _reportedAvailable = Offer.Version.ToString();
            _telemetry?.Track("update_available", _reportedAvailable, null);
        }

        // Raised after success and after failure. Because of ConfigureAwait(false) above, handlers
        // may run off the UI thread.
        Checked?.Invoke(this, EventArgs.Empty);
    }

    public void ReportPromptShown() => Track("update_prompt");

    public void RemindLater()
    {
        // The client records the postponement, and the prompt rules then read it back through the
        // client's state.
        _client.RemindLater();
        Track("update_postponed");
    }

    public void SkipVersion()
    {
        if (Offer is not null)
        {
            _client.SkipVersion(Offer);
            Track("update_skipped");
        }
    }

    /// <summary>Downloads the offered update now. The caller asks
    /// <see cref="ApplyAndRestart"/> to take over.</summary>
    public async Task<bool> DownloadAsync(Action<int>? progress = null)
    {
        // Takes a snapshot, so a check that runs at the same time cannot change which version is
        // downloaded and reported.
        var offer = Offer;
        if (offer is null)
        {
            return false;
        }

        Track("update_accepted");
        try
        {
            await _client.DownloadAsync(offer, progress).ConfigureAwait(false);
            Track("download_ok");
            return true;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Verification failures are logged as errors and reported as such. All other failures
            // are logged as warnings and reported as network errors.
            var unverified = ex is InvalidDataException or CryptographicException;
            if (unverified)
            {
                AppLog.Error("Update", "The downloaded update did not verify", ex);
            }
            else
            {
                AppLog.Warning("Update", "The update could not be downloaded", ex);
            }

            // The failure is reported against the snapshot's version, which may differ from an
            // Offer replaced while the download was running.
            _telemetry?.Track("download_failed", offer.Version.ToString(), unverified ? "verification" : "network");
            return false;
        }
    }

    /// <summary>Schedules the update and restarts; the installer runs silently.</summary>
    public void ApplyAndRestart()
    {
        // Calling this without an offer is a programming error, unlike DownloadAsync, which just
        // returns false.
        var offer = Offer ?? throw new InvalidOperationException("No update is offered.");
        // Written before the handoff because the process is about to exit and cannot record
        // anything afterwards.
        _state.Update(s => s.PendingInstall = offer.Version.ToString());
        offer.Manager.WaitExitThenApplyUpdates(offer.Info.TargetFullRelease, silent: true, restart: true, restartArgs: null);
    }

    /// <summary>Applies a downloaded update on the next exit without closing now.</summary>
    public void ScheduleInstallOnExit() => InstallOnExitScheduled = Offer is not null;

    /// <summary>Called after the window closes (tray exit, shutdown). Velopack
    /// runs the pending updater itself once the app has exited.</summary>
    public void ApplyScheduledOnExit()
    {
        var offer = Offer;
        // Does nothing unless ScheduleInstallOnExit ran while an offer existed.
        if (!InstallOnExitScheduled || offer is null)
        {
            return;
        }
        _state.Update(s => s.PendingInstall = offer.Version.ToString());
        // Same handoff as ApplyAndRestart, but with restart set to false, since the user is
        // quitting.
        offer.Manager.WaitExitThenApplyUpdates(offer.Info.TargetFullRelease, silent: true, restart: false, restartArgs: null);
    }

    private void Track(string type)
    {
        // Events are dropped when there is no offer, because each one carries the offered version.
        if (Offer is { } offer)
        {
            _telemetry?.Track(type, offer.Version.ToString(), null);
        }
    }

    /// <summary>
    /// Follows the chain of inner exceptions to the deepest one. For example, a wrapper around a
    /// socket error returns the socket error's message, and a null exception returns null.
    /// </summary>
    private static string? Reason(Exception? ex)
    {
        while (ex is not null && ex.InnerException is not null)
        {
            ex = ex.InnerException;
        }
        return ex?.Message;
    }

    private static SemanticVersion? ReadInstalledVersion()
    {
        try
        {
            return VelopackLocator.Current.CurrentlyInstalledVersion;
        }
        catch
        {
            // Any failure here is treated as a developer build.
            return null;
        }
    }

    public void Dispose()
    {
        // Stops the periodic checks before telemetry is disposed, so a running cycle does not
        // start again.
        _periodic?.Dispose();
        _telemetry?.Dispose();
    }
}
