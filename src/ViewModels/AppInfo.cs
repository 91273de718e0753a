using SolmeRel.Services;

namespace SolmeRel.ViewModels;

/// <summary>Общие данные приложения для окна обновления и диалогов.</summary>
public static class AppInfo
{
    /// <summary>Текущая версия из сборки проекта.</summary>
    public static string Version { get; } = typeof(AppInfo).Assembly.GetName().Version is { } v
        ? $"{v.Major}.{v.Minor}.{v.Build}" : "?";

    /// <summary>Адрес страницы сайта для выбранного языка интерфейса.</summary>
    public static string SiteUrl(string page) => SiteUrl(page, LanguageService.Instance.CurrentLanguage);

    /// <summary>Адрес страницы для явного языка; неизвестный язык → английская версия.</summary>
    public static string SiteUrl(string page, string language)
    {
        // Only uk, en and ru have site sections; any other language, including an empty one, links
        // to the English pages.
        var segment = language is "uk" or "en" or "ru" ? language : "en";
        // The page argument is appended as is, so it carries its own trailing slash.
        return "https://lantanix.example/" + segment + "/" + page;
    }
}
