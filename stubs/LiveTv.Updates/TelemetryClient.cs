// Stand-in for the maker's LiveTv.Updates telemetry: events wait in a JSON queue file until they are posted.
using System.IO;
using System.Net.Http.Json;
using System.Text.Json;

namespace LiveTv.Updates;

public sealed class TelemetryOptions
{
    public required Uri Endpoint { get; init; }
    public string? Product { get; init; }
    public string? Channel { get; init; }
    public string? Version { get; init; }
    public string? InstallId { get; init; }
    public Func<string>? License { get; init; }
    public Func<string>? Locale { get; init; }
    public required Func<bool> Enabled { get; init; }
    public required string QueuePath { get; init; }
}

public sealed record TelemetryEvent(string Type, string Version, string? Detail, string? Product, string? Channel,
    string? InstallId, string? License, string? Locale, DateTimeOffset TimeUtc);

public sealed class TelemetryClient(TelemetryOptions options) : IDisposable
{
    public static readonly TimeSpan HeartbeatInterval = TimeSpan.FromDays(1);

    private readonly HttpClient _http = new();
    private readonly object _gate = new();

    /// <summary>Queues the event while sending is enabled.</summary>
    public void Track(string type, string version, string? detail)
    {
        if (!options.Enabled())
        {
            return;
        }
        var item = new TelemetryEvent(type, version, detail, options.Product, options.Channel, options.InstallId,
            options.License?.Invoke(), options.Locale?.Invoke(), DateTimeOffset.UtcNow);
        lock (_gate)
        {
            Write([.. Read(), item]);
        }
    }

    /// <summary>Posts the queue to the endpoint and drops what was sent once the endpoint accepts it.</summary>
    public async Task FlushAsync(CancellationToken ct = default)
    {
        List<TelemetryEvent> sent;
        lock (_gate)
        {
            sent = Read();
        }
        if (sent.Count == 0)
        {
            return;
        }
        using var response = await _http.PostAsJsonAsync(options.Endpoint, sent, ct).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        lock (_gate)
        {
            Write(Read().Skip(sent.Count).ToList());
        }
    }

    /// <summary>Reports whether the version that was being installed now runs, then forgets it.</summary>
    public void TrackPendingInstall(UpdateStateStore store, string currentVersion, string failureDetail)
    {
        if (store.State.PendingInstall is not { } pending)
        {
            return;
        }
        var installed = pending == currentVersion;
        Track(installed ? "install_ok" : "install_failed", pending, installed ? null : failureDetail);
        store.Update(s => s.PendingInstall = null);
    }

    /// <summary>A heartbeat at most once per HeartbeatInterval.</summary>
    public void TrackHeartbeatIfDue(UpdateStateStore store)
    {
        var now = DateTimeOffset.UtcNow;
        if (store.State.LastHeartbeatUtc is { } last && now - last < HeartbeatInterval)
        {
            return;
        }
        Track("heartbeat", options.Version ?? "", null);
        store.Update(s => s.LastHeartbeatUtc = now);
    }

    private List<TelemetryEvent> Read()
        => File.Exists(options.QueuePath)
            ? JsonSerializer.Deserialize<List<TelemetryEvent>>(File.ReadAllText(options.QueuePath)) ?? []
            : [];

    private void Write(List<TelemetryEvent> queue) => File.WriteAllText(options.QueuePath, JsonSerializer.Serialize(queue));

    public void Dispose() => _http.Dispose();
}
