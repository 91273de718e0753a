// Stand-in for WPF-UI's SnackbarService: shows messages on the Snackbar it was given.
using Wpf.Ui.Common;
using Wpf.Ui.Controls;

namespace Wpf.Ui.Mvvm.Services;

public class SnackbarService
{
    private Snackbar _snackbar;

    public void SetSnackbarControl(Snackbar snackbar) => _snackbar = snackbar;

    public void Show(string title, string message, SymbolRegular icon, ControlAppearance appearance)
        => _snackbar?.Show(title, message, appearance);
}
