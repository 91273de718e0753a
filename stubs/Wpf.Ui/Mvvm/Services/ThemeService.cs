// Stand-in for WPF-UI's ThemeService: reads and applies the theme through Theme.
using Wpf.Ui.Appearance;

namespace Wpf.Ui.Mvvm.Services;

public class ThemeService
{
    public ThemeType GetTheme() => Theme.GetAppTheme();

    public void SetTheme(ThemeType themeType) => Theme.Apply(themeType);
}
