// Stand-in for WPF-UI's Theme: keeps the applied theme and tells subscribers when one is applied.
using System.Windows;
using System.Windows.Media;

namespace Wpf.Ui.Appearance;

public delegate void ThemeChangedEvent(ThemeType currentTheme, Color systemAccent);

public static class Theme
{
    private static ThemeType _current = ThemeType.Unknown;

    public static event ThemeChangedEvent Changed;

    public static ThemeType GetAppTheme() => _current;

    public static void Apply(ThemeType themeType)
    {
        _current = themeType;
        Changed?.Invoke(themeType, SystemParameters.WindowGlassColor);
    }
}
