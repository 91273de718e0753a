/*
 * Tracks the current UI language, limited to the three codes in Languages, and applies it as the
 * process culture. It also applies it to the localization manager and raises LanguageChanged when
 * it changes.
 */
using System.Globalization;

using SolmeRel.Inputs;

namespace SolmeRel.Services;

public class LanguageService
{
    /// <summary>
    /// Null until the first assignment, so the first valid set always counts as a change.
    /// </summary>
    private string currentLanguage;
    public static LanguageService? _instance;
    public static readonly Dictionary<string, string> Languages = new()
    {
        { "uk", "Українська" },
        { "en", "English" },
        { "ru", "Русский" }
    };

    /// <summary>The supported language the given UI culture wants — used to
    /// seed the first run, before the user has changed anything.
    /// Unsupported cultures fall back to English.</summary>
    public static string DefaultFor(CultureInfo? culture)
    {
        // For example, German yields "de", which is not supported, so the result is "en". A null
        // culture also gives "en".
        var code = culture?.TwoLetterISOLanguageName ?? "en";
        return Languages.ContainsKey(code) ? code : "en";
    }

    public event Action<string>? LanguageChanged;

    public static LanguageService Instance => _instance ??= new LanguageService();

    public string CurrentLanguage
    {
        get => currentLanguage;
        set
        {
            var lang = value;
            // Any unknown or empty code becomes "en" instead of being rejected.
            if (string.IsNullOrEmpty(value) || !Languages.Keys.Contains(lang))
            {
                lang = "en";
            }
            // Setting the language it already has changes nothing and raises no event.
            if (currentLanguage != lang)
            {
                SetLanguage(lang);
                LanguageChanged?.Invoke(lang); // Повідомляємо про зміну мови
            }

        }
    }

    private void SetLanguage(string language)
    {
        var culture = GetCulture(language);

        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        // The defaults apply to threads that have no culture of their own, so the calling thread's
        // UI culture is set directly as well.
        System.Threading.Thread.CurrentThread.CurrentUICulture = culture;

        LocalizationResourceManager.Current.CurrentCulture = culture;
        currentLanguage = language;
    }

    public static CultureInfo? GetCulture(string language)
    {
        if (!string.IsNullOrWhiteSpace(language))
        {
            return new CultureInfo(language);
        }

        return null;
    }

    public void Start()
    {
        // Always starts in Ukrainian, whatever the saved configuration holds.
        CurrentLanguage = "uk";
    }
}
