// Stand-in for the maker's LiveTv.Updates state: what the update client remembers between runs, kept as JSON.
using System.IO;
using System.Text.Json;

namespace LiveTv.Updates;

public sealed class UpdateState
{
    public string? SkippedVersion { get; set; }
    public DateTimeOffset? LastSuccessfulCheckUtc { get; set; }
    public DateTimeOffset? FailingSinceUtc { get; set; }
    public DateTimeOffset? RemindAfterUtc { get; set; }
    public string? PendingInstall { get; set; }
    public DateTimeOffset? LastHeartbeatUtc { get; set; }
}

public sealed class UpdateStateStore
{
    private readonly string _path;

    /// <summary>A missing or unreadable file starts an empty state.</summary>
    public UpdateStateStore(string path)
    {
        _path = path;
        try
        {
            State = JsonSerializer.Deserialize<UpdateState>(File.ReadAllText(path)) ?? new();
        }
        catch (Exception ex) when (ex is IOException or JsonException)
        {
            State = new();
        }
    }

    public UpdateState State { get; }

    public void Update(Action<UpdateState> change)
    {
        lock (State)
        {
            change(State);
            File.WriteAllText(_path, JsonSerializer.Serialize(State));
        }
    }
}

public static class InstallIdentity
{
    /// <summary>The id kept in the file, made and saved on first use.</summary>
    public static string LoadOrCreate(string path)
    {
        if (File.Exists(path) && File.ReadAllText(path).Trim() is { Length: > 0 } id)
        {
            return id;
        }
        var created = Guid.NewGuid().ToString("N");
        File.WriteAllText(path, created);
        return created;
    }
}

/// <summary>
/// Runs the check now and then at a fixed interval until disposed; a failed run waits for the next.
/// </summary>
public sealed class PeriodicCheck(Func<CancellationToken, Task> check) : IDisposable
{
    public static readonly TimeSpan Interval = TimeSpan.FromHours(6);

    private readonly CancellationTokenSource _stop = new();

    public void Start() => _ = Task.Run(RunAsync);

    private async Task RunAsync()
    {
        using var timer = new PeriodicTimer(Interval);
        try
        {
            do
            {
                try
                {
                    await check(_stop.Token).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                }
            }
            while (await timer.WaitForNextTickAsync(_stop.Token).ConfigureAwait(false));
        }
        catch (OperationCanceledException)
        {
        }
    }

    public void Dispose() => _stop.Cancel();
}
