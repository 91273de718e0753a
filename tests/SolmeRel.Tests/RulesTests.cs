/*
 * Pins small rules: the window size cycle, the default language picked from a culture, the
 * language fallback of site links, and how WhenChanged calls its callbacks on an ObservableObject.
 */
using System.ComponentModel;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using SolmeRel.Inputs;
using SolmeRel.Services;
using SolmeRel.Styles;
using SolmeRel.ViewModels;
using Xunit;

namespace SolmeRel.Tests;

public partial class RulesTests
{
    [Fact]
    public void The_size_menu_cycles_through_the_three_layouts()
    {
        Assert.Equal(WindowSize.x480, WindowSize.x270.NextLayout());
        Assert.Equal(WindowSize.x720, WindowSize.x480.NextLayout());
        Assert.Equal(WindowSize.x270, WindowSize.x720.NextLayout());
        // A value outside the three layouts goes to x480.
        Assert.Equal(WindowSize.x480, ((WindowSize)7).NextLayout());
    }

    [Fact]
    public void The_first_run_language_and_the_site_links_fall_back_to_English()
    {
        Assert.Equal("uk", LanguageService.DefaultFor(new CultureInfo("uk-UA")));
        Assert.Equal("ru", LanguageService.DefaultFor(new CultureInfo("ru")));
        Assert.Equal("en", LanguageService.DefaultFor(new CultureInfo("de-DE")));
        // Only Ukrainian and Russian are kept, and any other culture or null gives English.
        Assert.Equal("en", LanguageService.DefaultFor(null));

        Assert.Equal("https://lantanix.example/uk/terms/", AppInfo.SiteUrl("terms/", "uk"));
        // A language without its own site section, or an empty one, gets the English path.
        Assert.Equal("https://lantanix.example/en/terms/", AppInfo.SiteUrl("terms/", "pl"));
        Assert.Equal("https://lantanix.example/en/terms/", AppInfo.SiteUrl("terms/", ""));
    }

    private sealed partial class Watched : ObservableObject
    {
        /// <summary>
        /// The toolkit's generator turns these fields into Format and Other properties that raise
        /// PropertyChanged.
        /// </summary>
        [ObservableProperty]
        private string format;

        [ObservableProperty]
        private string other;
    }

    [Fact]
    public void WhenChanged_runs_at_once_and_then_only_for_the_named_properties()
    {
        var watched = new Watched();
        var first = 0;
        var second = 0;

        watched.WhenChanged(() => first++, nameof(Watched.Format));
        Assert.Equal(1, first);

        watched.Format = "mpegts udp";
        // Changing Other does not touch the callback watching only Format.
        watched.Other = "x";
        Assert.Equal(2, first);

        // A second subscriber on the same publisher shares its one PropertyChanged handler.
        watched.WhenChanged(() => second++, nameof(Watched.Other), nameof(Watched.Format));
        watched.Format = "mpegts srt";
        // The second callback ran once on subscription and once for the Format change.
        Assert.Equal((3, 2), (first, second));
        watched.Other = "y";
        Assert.Equal((3, 3), (first, second));

        // A callback that subscribes again while a change is being handled does not break the loop.
        var third = 0;
        watched.WhenChanged(() => { if (watched.Other == "z") watched.WhenChanged(() => third++, nameof(Watched.Other)); }, nameof(Watched.Other));
        watched.Other = "z";
        // The callback added during the change ran only once, at subscription, and was not called
        // again for the change being handled.
        Assert.Equal((4, 1), (second, third));
    }
}
