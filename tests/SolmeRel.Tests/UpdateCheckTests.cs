/*
 * Runs AppUpdateService against a feed folder the tests write, with 1.0.0 as the installed version
 * from TestSetup. It checks offering, skipping, reminding later, a failed check and a checksum
 * mismatch. Both tests share the singleton service and the feed file, and tests run one at a time.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using SolmeRel.Services;
using Xunit;

namespace SolmeRel.Tests;

public class UpdateCheckTests
{
    /// <summary>
    /// Writes the package and a releases.win-x64.json that lists it as a full package. The listing
    /// carries the package's real SHA1 and SHA256 in hex, unless wrongHashes asks for hashes that
    /// cannot match.
    /// </summary>
    private static void WriteFeed(string version, byte[] package, bool wrongHashes = false)
    {
        var fileName = $"SolmeRel-{version}-full.nupkg";
        File.WriteAllBytes(Path.Combine(TestSetup.FeedFolder, fileName), package);
        var asset = new
        {
            PackageId = "SolmeRel",
            Version = version,
            Type = "Full",
            FileName = fileName,
            SHA1 = wrongHashes ? new string('0', 40) : Convert.ToHexString(SHA1.HashData(package)),
            SHA256 = wrongHashes ? new string('0', 64) : Convert.ToHexString(SHA256.HashData(package)),
            Size = package.Length,
            NotesMarkdown = "Notes " + version
        };
        File.WriteAllText(Path.Combine(TestSetup.FeedFolder, "releases.win-x64.json"), JsonSerializer.Serialize(new { Assets = new[] { asset } }));
    }

    [Fact]
    public async Task A_newer_version_is_offered_skipped_or_put_off_and_a_failed_check_keeps_the_offer()
    {
        var updates = AppUpdateService.Instance;
        // 1.1.0 is newer than the installed 1.0.0, so it is offered.
        WriteFeed("1.1.0", [1, 2, 3]);

        await updates.CheckAsync();

        Assert.Null(updates.LastCheckFailure);
        Assert.Equal("1.1.0", updates.Offer?.Version.ToString());
        Assert.Equal("Notes 1.1.0", updates.Offer.Notes);
        Assert.True(updates.ShouldPrompt);

        updates.SkipVersion();
        Assert.True(updates.IsOfferSkipped);
        Assert.False(updates.ShouldPrompt);

        // A skip holds only for that version; RemindLater holds off the next one.
        WriteFeed("1.1.1", [1, 2, 3, 4]);
        await updates.CheckAsync();
        // The skip was for 1.1.0, so the new 1.1.1 offer is not skipped.
        Assert.False(updates.IsOfferSkipped);
        Assert.True(updates.ShouldPrompt);
        updates.RemindLater();
        Assert.False(updates.ShouldPrompt);

        // An unreadable feed makes the check fail, yet the previous offer is kept.
        File.WriteAllText(Path.Combine(TestSetup.FeedFolder, "releases.win-x64.json"), "{ not json");
        await updates.CheckAsync();

        Assert.NotNull(updates.LastCheckFailure);
        Assert.Equal("1.1.1", updates.Offer?.Version.ToString());
    }

    [Fact]
    public async Task A_package_with_a_wrong_checksum_is_not_downloaded()
    {
        var updates = AppUpdateService.Instance;
        WriteFeed("1.2.0", [4, 5, 6, 7], wrongHashes: true);
        await updates.CheckAsync();
        Assert.Equal("1.2.0", updates.Offer?.Version.ToString());

        // The download is expected to fail because the package does not match the listed hashes.
        Assert.False(await updates.DownloadAsync());
    }
}
