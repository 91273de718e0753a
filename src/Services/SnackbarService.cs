/*
 * Gives the WPF UI snackbar service a single shared instance, created on first access.
 */
using Wpf.Ui.Mvvm.Services;

namespace SolmeRel.Services;

public class SnackbarService : Wpf.Ui.Mvvm.Services.SnackbarService
{
    static SnackbarService? snackbarService;

    public static SnackbarService Instance => snackbarService ??= new SnackbarService();
}
