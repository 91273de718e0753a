/*
 * Gives the WPF UI theme service one shared, lazily created instance.
 */
namespace SolmeRel.Services;

public class ThemeService : Wpf.Ui.Mvvm.Services.ThemeService
{
    private static ThemeService? instance;

    public static ThemeService Instance => instance ??= new();
}
