using System;
using System.IO;

namespace SolmeRel.Services;

/// <summary>
/// Everything lives under the roaming ApplicationData folder in SolmeRel. LogFolder is rebuilt from
/// DataFolder on each access.
/// </summary>
public static class AppPaths
{
    /// <summary>Per-user data folder, writable with no extra privileges.</summary>
    public static string DataFolder { get; } = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SolmeRel");

    /// <summary>Folder with the daily SolmeRel-*.log files.</summary>
    public static string LogFolder => Path.Combine(DataFolder, "logs");
}
