// Stand-in for WPF-UI's ThemeType.
namespace Wpf.Ui.Appearance;

public enum ThemeType
{
    Unknown,
    Dark,
    Light,
    HighContrast
}
