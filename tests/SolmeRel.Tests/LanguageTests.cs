/*
 * Walks the shared LanguageService through supported, unsupported and empty language codes. It
 * checks the texts LocalizationResourceManager returns, the LanguageChanged events and the indexer
 * notifications.
 */
using System.ComponentModel;
using SolmeRel.Inputs;
using SolmeRel.Services;
using Xunit;

namespace SolmeRel.Tests;

public class LanguageTests
{
    [Fact]
    public void Switching_the_language_changes_every_text_and_raises_one_event_per_change()
    {
        var texts = LocalizationResourceManager.Current;
        texts.Init(SolmeRel.Properties.Resources.ResourceManager);
        var languages = LanguageService.Instance;
        var changes = new List<string>();
        var indexerChanges = 0;
        languages.LanguageChanged += changes.Add;
        // Counts only PropertyChanged raised for "Item[]", that is, for the string indexer.
        PropertyChangedEventHandler onIndexer = (_, e) => indexerChanges += e.PropertyName == "Item[]" ? 1 : 0;
        texts.PropertyChanged += onIndexer;

        languages.CurrentLanguage = "uk";
        Assert.Equal("Мова", texts.GetValue("Language"));
        Assert.Equal("Мова", texts["Language"]);

        languages.CurrentLanguage = "ru";
        Assert.Equal("Язык", texts["Language"]);

        languages.CurrentLanguage = "en";
        Assert.Equal("Language", texts.GetValue("Language"));
        Assert.Equal("Version {0} is available", texts["UpdateAvailable"]);

        languages.CurrentLanguage = "uk";
        // An unsupported code is expected to fall back to English, and this still counts as a
        // change because the language was Ukrainian.
        languages.CurrentLanguage = "de";
        Assert.Equal("en", languages.CurrentLanguage);
        Assert.Equal("Language", texts["Language"]);
        // Neither the empty code nor a repeated English raises an event, which leaves five changes
        // in all.
        languages.CurrentLanguage = "";
        languages.CurrentLanguage = "en";

        Assert.Equal(["uk", "ru", "en", "uk", "en"], changes);
        Assert.Equal(5, indexerChanges);
        Assert.Equal("NoSuchKey not found", texts.GetValue("NoSuchKey"));

        // Both services are singletons, so the handlers are removed to leave later tests
        // unaffected.
        languages.LanguageChanged -= changes.Add;
        texts.PropertyChanged -= onIndexer;
    }
}
