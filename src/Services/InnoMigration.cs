using System.ComponentModel;
using System.Diagnostics;
using System.IO;

using Microsoft.Win32;

namespace SolmeRel.Services;

/// <summary>One-time handoff from a pre-Velopack player install (Inno Setup):
/// the old installation is uninstalled so its entry doesn't linger.</summary>
public static class InnoMigration
{
    /// <summary>The Inno Setup AppId; the uninstaller's registry key is this
    /// name + "_is1".</summary>
    public const string InnoAppId = "LantaNix SolmeRel";

    /// <summary>
    /// The same subkey path is searched under HKLM and HKCU, in both registry views.
    /// </summary>
    private const string UninstallKey =
        @"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + InnoAppId + "_is1";

    /// <summary>The UAC prompt was declined.</summary>
    private const int ErrorCancelled = 1223;

    /// <summary>Marker next to update-state.json so a declined uninstall isn't
    /// re-prompted for on every launch.</summary>
    public static string DeclinedPath => Path.Combine(AppPaths.DataFolder, "inno-uninstall-declined");

    /// <summary>Removes a legacy Inno Setup installation, once. Returns the
    /// telemetry value — "ok" / "declined" / "failed" — or null when there was
    /// no legacy installation to remove (or the marker already exists).</summary>
    public static Task<string?> RunAsync() => Task.Run(() =>
    {
        try
        {
            var uninstaller = FindInnoUninstaller();
            // The marker is checked only once an uninstaller is found. Deleting the marker brings
            // the prompt back.
            if (uninstaller is null || File.Exists(DeclinedPath))
            {
                return null;
            }

            // The old uninstaller may need elevation.
            var startInfo = new ProcessStartInfo(uninstaller, "/VERYSILENT /SUPPRESSMSGBOXES /NORESTART")
            {
                UseShellExecute = true,
                Verb = "runas"
            };
            try
            {
                using var process = Process.Start(startInfo);
                // Process.Start can return null when no new process is created. Then nothing is
                // waited for.
                process?.WaitForExit();
            }
            catch (Win32Exception ex) when (ex.NativeErrorCode == ErrorCancelled)
            {
                // The marker is written only when elevation is declined. A "failed" run is retried
                // on the next launch.
                Directory.CreateDirectory(Path.GetDirectoryName(DeclinedPath)!);
                File.WriteAllText(DeclinedPath, DateTimeOffset.UtcNow.ToString("O"));
                return "declined";
            }

            // Success is judged by the registry entry or its uninstaller file being gone, not by
            // the exit code.
            var result = FindInnoUninstaller() is null ? "ok" : "failed";
            AppLog.Info("Update", "Old Inno Setup installation removed: " + result);
            return result;
        }
        catch (Exception ex)
        {
            AppLog.Warning("Update", "Removing the old Inno Setup installation failed", ex);
            return "failed";
        }
    });

    /// <summary>Looks in HKLM before HKCU, the 64-bit view before the 32-bit
    /// one, and picks the first entry whose uninstaller still exists.</summary>
    internal static string? FindInnoUninstaller()
    {
        foreach (var hive in new[] { RegistryHive.LocalMachine, RegistryHive.CurrentUser })
        foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
        {
            using var baseKey = RegistryKey.OpenBaseKey(hive, view);
            using var key = baseKey.OpenSubKey(UninstallKey);
            // A missing key, or a value that isn't a string, is skipped.
            if (key?.GetValue("UninstallString") is not string value)
            {
                continue;
            }
            // Inno records the quoted path of the uninstaller; it is used only
            // when the recorded file exists.
            var exe = value.Trim().Trim('"');
            if (File.Exists(exe))
            {
                return exe;
            }
        }
        return null;
    }
}
