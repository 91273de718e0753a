// Stand-in for the maker's LiveTv.Updates client: checks the feed and downloads the update through Velopack.
// Velopack's size and hash checks are the verification here; this stand-in has no signing scheme of its own.
using System.IO;
using Velopack;
using Velopack.Exceptions;

namespace LiveTv.Updates;

public sealed class UpdateClientOptions
{
    /// <summary>A web address or a folder of a Velopack feed.</summary>
    public required string BaseUrl { get; init; }
    public string? Product { get; init; }
    public required string Channel { get; init; }
    public IReadOnlyList<string>? Keys { get; init; }
    public string? InstallId { get; init; }
    public required UpdateStateStore State { get; init; }
    public SemanticVersion? CurrentVersion { get; init; }
    public Func<string>? Locale { get; init; }
    /// <summary>Not called by this stand-in: a failed check is thrown, and the caller logs it there.</summary>
    public Action<string, Exception?>? Log { get; init; }
}

public sealed class UpdateClient(UpdateClientOptions options)
{
    /// <summary>How long RemindLater keeps the prompt away.</summary>
    public static readonly TimeSpan RemindLaterDelay = TimeSpan.FromDays(1);

    private UpdateManager? _manager;

    public UpdateState State => options.State.State;

    /// <summary>
    /// An offer only for a version newer than the current one. A failed check is remembered for
    /// IsChecksFailingFor and thrown again.
    /// </summary>
    public async Task<UpdateOffer?> CheckAsync(CancellationToken ct = default)
    {
        try
        {
            // Made on first use: a developer build has no installation for Velopack to find.
            _manager ??= new UpdateManager(options.BaseUrl, new UpdateOptions { ExplicitChannel = options.Channel });
            var info = await _manager.CheckForUpdatesAsync().WaitAsync(ct).ConfigureAwait(false);
            options.State.Update(s =>
            {
                s.LastSuccessfulCheckUtc = DateTimeOffset.UtcNow;
                s.FailingSinceUtc = null;
            });
            return info?.TargetFullRelease is { } release && (options.CurrentVersion is null || release.Version > options.CurrentVersion)
                ? new UpdateOffer(_manager, info)
                : null;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            options.State.Update(s => s.FailingSinceUtc ??= DateTimeOffset.UtcNow);
            throw;
        }
    }

    /// <summary>Whether every check has failed for at least the given span.</summary>
    public bool IsChecksFailingFor(TimeSpan span)
        => State.FailingSinceUtc is { } since && DateTimeOffset.UtcNow - since >= span;

    public void RemindLater() => options.State.Update(s => s.RemindAfterUtc = DateTimeOffset.UtcNow + RemindLaterDelay);

    public void SkipVersion(UpdateOffer offer) => options.State.Update(s => s.SkippedVersion = offer.Version.ToString());

    /// <summary>
    /// A package that fails Velopack's size or hash check surfaces as InvalidDataException.
    /// </summary>
    public async Task DownloadAsync(UpdateOffer offer, Action<int>? progress, CancellationToken ct = default)
    {
        try
        {
            await offer.Manager.DownloadUpdatesAsync(offer.Info, progress, ct).ConfigureAwait(false);
        }
        catch (ChecksumFailedException ex)
        {
            throw new InvalidDataException("The downloaded update did not verify.", ex);
        }
    }
}

public sealed class UpdateOffer(UpdateManager manager, UpdateInfo info)
{
    public UpdateManager Manager { get; } = manager;
    public UpdateInfo Info { get; } = info;
    public SemanticVersion Version => Info.TargetFullRelease.Version;
    public string? Notes => Info.TargetFullRelease.NotesMarkdown;
    public long SizeBytes => Info.TargetFullRelease.Size;

    /// <summary>A Velopack feed marks no release as important, so only the maker's own feed sets it.</summary>
    public bool IsImportant { get; init; }
}

public static class PromptRules
{
    /// <summary>
    /// No prompt for a skipped version unless it is important, and none before a RemindLater delay has passed.
    /// </summary>
    public static bool ShouldPrompt(UpdateOffer offer, UpdateState state, DateTimeOffset now)
    {
        if (!offer.IsImportant && state.SkippedVersion == offer.Version.ToString())
        {
            return false;
        }
        return state.RemindAfterUtc is not { } remindAfter || now >= remindAfter;
    }
}

/// <summary>
/// The feed address of the maker and its release keys.
/// </summary>
public static class LiveTvReleaseKeys
{
    /// <summary>The maker's keys are not to be had here; Velopack's hashes verify the packages instead.</summary>
    public static IReadOnlyList<string> Production { get; } = [];

    public static string FeedUrl(string product, string channel) => $"https://updates.example/{product}/{channel}/";
}
