/*
 * Shows an update prompt bound to the given UpdateViewModel; each of its two buttons runs its
 * matching view-model command and then closes the window.
 */
using SolmeRel.ViewModels;
using System.Windows;

namespace SolmeRel.Controls;

/// <summary>
/// Interaction logic for UpdateDialog.xaml
/// </summary>
public partial class UpdateDialog : ThemedWindow
{
    public UpdateDialog(UpdateViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }

    private void RemindLater_Click(object sender, RoutedEventArgs e)
    {
        // The window closes even when DataContext is no longer an UpdateViewModel.
        if (DataContext is UpdateViewModel vm) vm.RemindLaterCommand.Execute(null);
        Close();
    }

    private void Skip_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is UpdateViewModel vm) vm.SkipCommand.Execute(null);
        Close();
    }
}
