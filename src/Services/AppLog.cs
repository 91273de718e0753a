using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SolmeRel.Services;

/// <summary>
/// Lightweight file logger: appends one timestamped line per call into a file per day
/// under <see cref="AppPaths.LogFolder"/>; files older than 14 days are pruned once per run.
/// </summary>
public static class AppLog
{
    private static readonly object Gate = new();
    private static bool _pruned;

    public static void Info(string source, string message) => Write("INF", source, message, null);
    public static void Warning(string source, string message, Exception? ex = null) => Write("WRN", source, message, ex);
    public static void Error(string source, string message, Exception? ex = null) => Write("ERR", source, message, ex);

    private static void Write(string level, string source, string message, Exception? ex)
    {
        try
        {
            // Serializes directory creation, pruning and appends so lines from different threads
            // don't interleave.
            lock (Gate)
            {
                Directory.CreateDirectory(AppPaths.LogFolder);
                // Pruning runs at most once per process, on the first write.
                if (!_pruned)
                {
                    Prune();
                }

                // A new file starts each local day, named SolmeRel-yyyyMMdd.log in invariant
                // digits.
                string file = Path.Combine(AppPaths.LogFolder,
                    "SolmeRel-" + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".log");
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)
                              + " [" + level + "] " + source + ": " + message
                              + (ex != null ? Environment.NewLine + ex : "")
                              + Environment.NewLine;
                File.AppendAllText(file, line);
            }
        }
        catch
        {
            // Logging must never break the app.
        }
    }

    private static void Prune()
    {
        // The flag is set before deleting, so a failing directory scan is not retried on every
        // later write.
        _pruned = true;
        var cutoff = DateTime.Now.AddDays(-14);
        // Age is judged by last write time, not by the date in the name. A file written 14 days
        // ago still counts as recent until that moment passes.
        foreach (var file in new DirectoryInfo(AppPaths.LogFolder).GetFiles("SolmeRel-*.log")
                     .Where(f => f.LastWriteTime < cutoff))
        {
            try
            {
                file.Delete();
            }
            catch
            {
                // ignore.
            }
        }
    }
}
