using System.IO;
using System.Runtime.CompilerServices;
using Velopack;
using Velopack.Locators;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolmeRel.Tests;

/// <summary>
/// Runs before any test: the app's data folder, the update feed and the installed version point into a
/// temporary folder, so nothing is written outside it.
/// </summary>
internal static class TestSetup
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "SolmeRel.Tests-" + Guid.NewGuid().ToString("N"));
    public static readonly string FeedFolder = Path.Combine(Root, "feed");

    [ModuleInitializer]
    internal static void Initialize()
    {
        Directory.CreateDirectory(FeedFolder);
        // GetFolderPath gives ApplicationData only when that folder exists.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Root, "config")).FullName);
        Environment.SetEnvironmentVariable("LANTANIX_PLAYER_UPDATE_URL", FeedFolder);
        var packages = Directory.CreateDirectory(Path.Combine(Root, "packages")).FullName;
        VelopackApp.Build().SetLocator(new TestVelopackLocator("SolmeRel", "1.0.0", packages, null)).SetArgs([]).Run();
    }
}
